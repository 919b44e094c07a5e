using System;
using System.IO;
using UnityEngine;

public static class TestUtil
{
	/// <summary>
	/// A GameObject "EntryPoint" in that mode, run until its Start is done (the loading screen is its last step).
	/// </summary>
	public static EntryPoint Boot(SceneMode mode = SceneMode.Menu)
	{
		EntryPoint entry = new GameObject("EntryPoint").AddComponent<EntryPoint>();
		entry.sceneMode = mode;
		EngineHost.RunUntil(() => GameSingleton.Instance.loading != null, 2f);
		return entry;
	}

	/// <summary>
	/// An instance of the scene kept as data in tests/Data/&lt;name&gt;.json.
	/// </summary>
	public static GameObject LoadScene(string sName)
	{
		return (GameObject)UnityEngine.Object.Instantiate(EngineHost.LoadPrefabFile(Path.Combine(AppContext.BaseDirectory, "Data", sName + ".json")));
	}

	public static void Click()
	{
		Input.SetMouseButton(0, true);
		EngineHost.Frame();
		Input.SetMouseButton(0, false);
	}
}
