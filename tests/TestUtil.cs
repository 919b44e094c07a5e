using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Shared by the test files (`using static TestUtil;`): boot, scenes kept as data, button and mouse input, races.
public static class TestUtil
{
	public static GameContext Ctx { get { return GameSingleton.Instance.context; } }
	public static AudioSource Music { get { return Ctx.GetComponents<AudioSource>()[0]; } }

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
	/// The last scene loaded from tests/Data.
	/// </summary>
	public static Transform Scene;

	/// <summary>
	/// An instance of the scene kept as data in tests/Data/&lt;name&gt;.json, edited (as data) before it starts.
	/// </summary>
	public static Transform LoadScene(string sName, Action<Transform> edit = null)
	{
		GameObject prefab = EngineHost.LoadPrefabFile(Path.Combine(AppContext.BaseDirectory, "Data", sName + ".json"));
		if (edit != null) edit(prefab.transform);
		return Scene = UnityEngine.Object.Instantiate(prefab).transform;
	}

	/// <summary>
	/// The menu scene run through its start sequence; bNamed: a save whose player name is validated (no first-start popup).
	/// </summary>
	public static Transform LoadMenu(bool bNamed = true, Action<Transform> edit = null)
	{
		EngineHost.Reset();
		if (bNamed) { Ctx.InitSaveData(); Ctx.ValidatePlayerName(); }
		LoadScene("MenuScene", edit);
		EngineHost.Run(8f);
		return Scene;
	}

	public static T Find<T>(string sPath) where T : Component { return Scene.Find(sPath).GetComponent<T>(); }
	public static GameObject Go(string sPath) { return Scene.Find(sPath).gameObject; }

	/// <summary>
	/// Gives the button its input event (its whenToInvoke unless another is said), then runs fRun seconds.
	/// </summary>
	public static void Click(UIButton btn, float fRun = 0f, POINTER_INFO.INPUT_EVENT? evt = null)
	{
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = evt ?? btn.whenToInvoke;
		btn.OnInput(ref ptr);
		EngineHost.Run(fRun);
	}

	public static void Click(string sPath, float fRun = 2.2f) { Click(Find<UIButton>(sPath), fRun); }

	public static void MouseClick()
	{
		Input.SetMouseButton(0, true);
		EngineHost.Frame();
		Input.SetMouseButton(0, false);
	}

	/// <summary>
	/// Loads the "Race" scene (an EntryPoint in Race mode; setup gets the context first) and runs until the race is built.
	/// </summary>
	public static GameState StartRace(Action<GameContext> setup = null)
	{
		EngineHost.Reset();
		if (setup != null) setup(Ctx);
		RegisterRace();
		Application.LoadLevel("Race");
		return Built();
	}

	public static void RegisterRace() { EngineHost.RegisterScene("Race", () => new GameObject("EntryPoint").AddComponent<EntryPoint>().sceneMode = SceneMode.Race); }

	public static GameState Built()
	{
		Assert.True(EngineHost.RunUntil(() => GameSingleton.Instance.gameState != null && GameSingleton.Instance.gameState.hud != null, 5f));
		return GameSingleton.Instance.gameState;
	}

	public static GameState Racing()
	{
		Assert.True(EngineHost.RunUntil(() => GameSingleton.Instance.gameState != null && GameSingleton.Instance.gameState.phase == GameState.Phase.Racing, 10f));
		return GameSingleton.Instance.gameState;
	}

	/// <summary>
	/// A multiplayer race, hosted (player 0) or joined (player 1) as RootMenu.StartRace does, run until racing.
	/// </summary>
	public static GameState NetRace(bool bServer)
	{
		StartRace(ctx =>
		{
			ctx.raceMode = RaceMode.Multi;
			GameObject net = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Network/UDPNetwork"));
			net.transform.parent = ctx.transform;
			ctx.NetworkPrefabInstance = net;
			ctx.netRcpMsg = net.GetComponent<NetRcpMsg>();
			if (bServer) net.GetComponent<UDPConnection>().Host();
			else net.GetComponent<UDPConnection>().Join();
		});
		return Racing();
	}

	/// <summary>
	/// Drives the player car along the middle of the road, fStep a frame, until cond holds.
	/// </summary>
	public static bool Drive(GameState gs, float fStep, Func<bool> cond)
	{
		DynamicRoad road = gs.playerObj.GetComponent<FF_CarGameplay>().DynRoad;
		return EngineHost.RunUntil(() =>
		{
			gs.playerObj.transform.position = road.m_v3CurrentWorldRoadPos + road.currentWorldRoadDirection * fStep;
			gs.playerObj.transform.rotation = Quaternion.LookRotation(road.currentWorldRoadDirection, road.m_v3CurrentWorldRoadNormal);
			return cond();
		}, 60f);
	}

	public static void Finish(GameState gs)
	{
		Assert.True(Drive(gs, 2f, () => gs.phase == GameState.Phase.EndOfRace));
		Assert.True(EngineHost.RunUntil(() => gs.hud.m_EndingPanel.gameObject.active || gs.hud.m_EndingPanelMulti.gameObject.active, 2f));
	}

	public static CamSmoothFollow Cam() { return (CamSmoothFollow)UnityEngine.Object.FindObjectOfType(typeof(CamSmoothFollow)); }

	/// <summary>
	/// The RPCs sent so far, as "Name(arg,arg) Mode".
	/// </summary>
	public static string[] Sent() { return NetworkView.SentRPCs.Select(r => r.Name + "(" + string.Join(",", r.Args) + ") " + r.Mode).ToArray(); }

	public static T Field<T>(object o, string sName)
	{
		return (T)o.GetType().GetField(sName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o);
	}

	public static void Near(Vector3 expected, Vector3 actual, float fTolerance = 1e-3f)
	{
		Assert.True((expected - actual).magnitude < fTolerance, "expected " + expected.ToString("F3") + " got " + actual.ToString("F3"));
	}
}
