using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Job 14: the race that GameState builds from resources, from EntryPoint in Race mode.
public class RaceTests : IDisposable
{
	public void Dispose() { Assert.Empty(EngineHost.Exceptions); }

	static GameContext Ctx { get { return GameSingleton.Instance.context; } }

	/// <summary>
	/// Loads the "Race" scene (an EntryPoint in Race mode; setup gets the context first) and runs until
	/// the race is built.
	/// </summary>
	public static GameState StartRace(Action<GameContext> setup = null)
	{
		EngineHost.Reset();
		if (setup != null) setup(Ctx);
		EngineHost.RegisterScene("Race", () => new GameObject("EntryPoint").AddComponent<EntryPoint>().sceneMode = SceneMode.Race);
		Application.LoadLevel("Race");
		return Built();
	}

	public static GameState Built()
	{
		Assert.True(EngineHost.RunUntil(() => GameSingleton.Instance.gameState != null && GameSingleton.Instance.gameState.hud != null, 5f));
		return GameSingleton.Instance.gameState;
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

	public static CamSmoothFollow Cam() { return (CamSmoothFollow)UnityEngine.Object.FindObjectOfType(typeof(CamSmoothFollow)); }

	static bool Shown(SpriteRoot s) { return s.renderer.enabled; }

	public static void Finish(GameState gs)
	{
		Assert.True(Drive(gs, 2f, () => gs.phase == GameState.Phase.EndOfRace));
		Assert.True(EngineHost.RunUntil(() => gs.hud.m_EndingPanel.gameObject.active || gs.hud.m_EndingPanelMulti.gameObject.active, 2f));
	}

	[Fact]
	public void RaceIsBuiltCountsDownRacesAndEndsPastTheRaceLength()
	{
		GameState gs = StartRace();
		NeverEndingPath path = GameSingleton.Instance.pathAdapter;
		TrafficManager traffic = gs.GetComponent<TrafficManager>();
		Hud hud = gs.hud;
		Assert.Same(gs, GameSingleton.Instance.gameState);
		Assert.Equal(GameState.Phase.Initialization, gs.phase);
		Assert.Equal(path.endControlPointIndex * 4f, gs.RaceLength);
		Assert.True(Shown(hud.CountDownSpriteArray[0]) && !Shown(hud.CountDownSpriteArray[1]));
		Assert.True(traffic.enabled && !traffic.IsActive());
		// The car stands at the road's start, on the road, and the camera is behind it.
		EngineHost.Frame();
		Assert.Equal(path.startControlPointIndex * 4f, path.currentPathPointIndex, 2);
		Assert.Equal(0f, gs.playerObj.GetComponent<FF_CarGameplay>().DynRoad.m_fLateralRoadPos, 2);
		Assert.True(gs.playerObj.transform.InverseTransformPoint(Cam().transform.position).z < -4f);

		Assert.True(EngineHost.RunUntil(() => gs.phase == GameState.Phase.Racing, 2.1f));
		Assert.True(!Shown(hud.CountDownSpriteArray[0]) && Shown(hud.CountDownSpriteArray[1]));
		Assert.True(traffic.IsActive());
		EngineHost.Run(1.1f);
		Assert.False(Shown(hud.CountDownSpriteArray[1]));

		Assert.True(Drive(gs, 2f, () => gs.phase == GameState.Phase.EndOfRace));
		Assert.True(path.currentPathPointIndex > gs.RaceLength && gs.m_bEndOfRace);
		Assert.True(EngineHost.RunUntil(() => hud.m_EndingPanel.gameObject.active, 2f));
		Assert.False(hud.m_EndingPanelMulti.gameObject.active || hud.m_goTopLeftBlock.active);
		Transform car = gs.playerObj.transform;
		Camera camera = Cam().camera;
		Assert.True((car.TransformPoint(hud.m_v3RelativeCameraOffsetLeft) - camera.transform.position).magnitude < 1e-3f);
		Assert.Equal(hud.m_fEndingCameraFov, camera.fieldOfView);
		Assert.Equal(Vector3.zero, gs.playerObj.rigidbody.velocity);
		EngineHost.Run(1f);
		Assert.True((car.TransformPoint(hud.m_v3RelativeCameraOffsetLeft) - camera.transform.position).magnitude < 1e-3f);
	}

	public static GameState StartNetRace(bool bServer)
	{
		GameState gs = StartRace(ctx =>
		{
			ctx.raceMode = RaceMode.Multi;
			ctx.nNetPlayerId = bServer ? 0 : 1;
			GameObject net = new GameObject("Net");
			UnityEngine.Object.DontDestroyOnLoad(net);
			net.AddComponent<NetworkView>();
			ctx.netRcpMsg = net.AddComponent<NetRcpMsg>();
			if (bServer) Network.InitializeServer(1, 25000, false);
			else Network.Connect("127.0.0.1", 25000);
		});
		Assert.True(EngineHost.RunUntil(() => gs.phase == GameState.Phase.Racing, 3f));
		return gs;
	}

	static string[] Sent() { return NetworkView.SentRPCs.Select(r => r.name + "(" + string.Join(",", r.args) + ")").ToArray(); }

	[Fact]
	public void NetworkFinishIsRankedByTheServer()
	{
		GameState gs = StartNetRace(true);
		Assert.True(Drive(gs, 2f, () => gs.phase == GameState.Phase.EndOfRace));
		Assert.Equal(new[] { "OnRcpMsgFinishLine(0)", "OnRcpMsgEndGame(0#1)" }, Sent());
		Assert.True(EngineHost.RunUntil(() => gs.hud.m_EndingPanelMulti.gameObject.active, 2f));
		Assert.False(gs.hud.m_EndingPanel.gameObject.active);

		// A client's finish waits for the server's ranks.
		gs = StartNetRace(false);
		Assert.True(Drive(gs, 2f, () => NetworkView.SentRPCs.Count > 0));
		// Turned back on the road, the car gets the end camera on its right.
		Transform car = gs.playerObj.transform;
		car.rotation = Quaternion.LookRotation(-car.forward, car.up);
		EngineHost.Run(1f);
		Assert.Equal(new[] { "OnRcpMsgFinishLine(1)" }, Sent());
		Assert.Equal(GameState.Phase.Racing, gs.phase);
		Ctx.netRcpMsg.networkView.Deliver("OnRcpMsgEndGame", "0#1#1#2");
		Assert.Equal(GameState.Phase.EndOfRace, gs.phase);
		Assert.True(EngineHost.RunUntil(() => gs.hud.m_EndingPanelMulti.gameObject.active, 2f));
		Assert.True((car.TransformPoint(gs.hud.m_v3RelativeCameraOffsetRight) - Cam().transform.position).magnitude < 1e-3f);
	}
}
