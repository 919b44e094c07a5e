using UnityEngine;

/// <summary>
/// Named assets from the resources: asset "X" is Resources "X", element i of array "X" is "X/i".
/// </summary>
public class lwAssetHolder
{
	/// <summary>
	/// Nothing to prepare: assets are found by path when asked for.
	/// </summary>
	public static void Init()
	{
	}

	public static T GetAsset<T>(string sName) where T : Object
	{
		return Resources.Load(sName, typeof(T)) as T;
	}

	public static T GetArrayAssetElement<T>(string sName, int nIndex) where T : Object
	{
		return Resources.Load(sName + "/" + nIndex, typeof(T)) as T;
	}

	/// <summary>
	/// Number of consecutive elements X/0, X/1, ... that exist.
	/// </summary>
	public static int GetAssetArrayCount(string sName)
	{
		int nCount = 0;
		while (Resources.Load(sName + "/" + nCount) != null)
		{
			++nCount;
		}
		return nCount;
	}
}
