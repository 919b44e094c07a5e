/*
 * Holds a material array, decorMatArray, filled in the inspector; it has no logic.
 */
using UnityEngine;

public class MaterialBox : MonoBehaviour
{
	public Material[] decorMatArray;
}
