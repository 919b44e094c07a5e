using UnityEngine;

/// <summary>
/// A line of text on the world map, shown or hidden with its children.
/// </summary>
public class TextLine : MonoBehaviour
{
	public void SetVisible(bool bVisible)
	{
		foreach (Renderer rd in GetComponentsInChildren<Renderer>())
		{
			rd.enabled = bVisible;
		}
	}
}
