/*
 * Sets the layer on a transform's object and then, depth first, on every descendant.
 */
using UnityEngine;

public class lwUtils
{
	public static void SetLayerRecursively(Transform t, int nLayer)
	{
		t.gameObject.layer = nLayer;
		foreach (Transform child in t)
		{
			SetLayerRecursively(child, nLayer);
		}
	}
}
