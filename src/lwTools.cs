using UnityEngine;
using System.Collections;
using System.IO;

public class lwTools
{
	/// <summary>
	/// Gives the sprite the image sName.png from the external folder (sFolder under the persistent data path) when it is there;
	/// otherwise the sprite keeps its own.
	/// </summary>
	public static IEnumerator LoadTextureFromExternal(Sprite sp, string sName, string sFolder)
	{
		string sPath = Path.Combine(Application.persistentDataPath, sFolder, sName + ".png");
		if (File.Exists(sPath))
		{
			Texture2D tex = new Texture2D(2, 2);
			tex.LoadImage(File.ReadAllBytes(sPath));
			tex.name = sName;
			sp.renderer.material.mainTexture = tex;
		}
		yield break;
	}
}
