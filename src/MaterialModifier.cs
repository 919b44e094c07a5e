using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Swaps the shaders of the materials under a transform. A material shared by several renderers is
/// copied once: the dictionary maps each original material to its copy between InitDictionary and DestroyDictionary.
/// </summary>
public class MaterialModifier
{
	private static Dictionary<Material, Material> s_materialDict;

	public static void InitDictionary()
	{
		s_materialDict = new Dictionary<Material, Material>();
	}

	public static void DestroyDictionary()
	{
		s_materialDict = null;
	}

	public static void ReplaceMaterialShader(Transform root, Shader srcShader, Shader dstShader)
	{
		ModifyMaterials(root, srcShader, dstShader, false, Color.white);
	}

	/// <summary>
	/// As ReplaceMaterialShader, and the copies get the given colour.
	/// </summary>
	public static void OptimiseMaterialShader(Transform root, Shader srcShader, Shader dstShader, Color color)
	{
		ModifyMaterials(root, srcShader, dstShader, true, color);
	}

	private static void ModifyMaterials(Transform root, Shader srcShader, Shader dstShader, bool bSetColor, Color color)
	{
		foreach (Renderer rd in root.GetComponentsInChildren<Renderer>())
		{
			Material[] matArray = rd.sharedMaterials;
			for (int i = 0; i < matArray.Length; ++i)
			{
				Material mat = matArray[i];
				if (mat == null || mat.shader != srcShader)
				{
					continue;
				}
				Material newMat;
				if (!s_materialDict.TryGetValue(mat, out newMat))
				{
					newMat = new Material(mat);
					newMat.shader = dstShader;
					if (bSetColor)
					{
						newMat.color = color;
					}
					s_materialDict[mat] = newMat;
				}
				matArray[i] = newMat;
			}
			rd.sharedMaterials = matArray;
		}
	}
}
