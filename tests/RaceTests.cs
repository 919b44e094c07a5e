using System;
using UnityEngine;
using Xunit;
using static TestUtil;

// The race that GameState builds from resources, from EntryPoint in Race mode.
public class RaceTests : IDisposable
{
	public void Dispose() { Assert.Empty(EngineHost.Exceptions); }

	static bool Shown(SpriteRoot s) { return s.renderer.enabled; }

	[Fact]
	public void RaceIsBuiltCountsDownRacesAndEndsPastTheRaceLength()
	{
		GameState gs = StartRace();
		NeverEndingPath path = GameSingleton.Instance.pathAdapter;
		TrafficManager traffic = gs.GetComponent<TrafficManager>();
		Hud hud = gs.hud;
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
		Near(car.TransformPoint(hud.m_v3RelativeCameraOffsetLeft), camera.transform.position);
		Assert.Equal(hud.m_fEndingCameraFov, camera.fieldOfView);
		Assert.Equal(Vector3.zero, gs.playerObj.rigidbody.velocity);
		EngineHost.Run(1f);
		Near(car.TransformPoint(hud.m_v3RelativeCameraOffsetLeft), camera.transform.position);
	}

	[Fact]
	public void NetworkFinishIsRankedByTheServer()
	{
		GameState gs = NetRace(true);
		Assert.True(Drive(gs, 2f, () => gs.phase == GameState.Phase.EndOfRace));
		Assert.Equal(new[] { "OnRcpMsgFinishLine(0) AllBuffered", "OnRcpMsgEndGame(0#1) OthersBuffered" }, Sent());
		Assert.True(EngineHost.RunUntil(() => gs.hud.m_EndingPanelMulti.gameObject.active, 2f));
		Assert.False(gs.hud.m_EndingPanel.gameObject.active);

		// A client's finish waits for the server's ranks.
		gs = NetRace(false);
		Assert.True(Drive(gs, 2f, () => NetworkView.SentRPCs.Count > 0));
		// Turned back on the road, the car gets the end camera on its right.
		Transform car = gs.playerObj.transform;
		car.rotation = Quaternion.LookRotation(-car.forward, car.up);
		EngineHost.Run(1f);
		Assert.Equal(new[] { "OnRcpMsgFinishLine(1) AllBuffered" }, Sent());
		Assert.Equal(GameState.Phase.Racing, gs.phase);
		Ctx.netRcpMsg.networkView.Deliver("OnRcpMsgEndGame", "0#1#1#2");
		Assert.Equal(GameState.Phase.EndOfRace, gs.phase);
		Assert.True(EngineHost.RunUntil(() => gs.hud.m_EndingPanelMulti.gameObject.active, 2f));
		Near(car.TransformPoint(gs.hud.m_v3RelativeCameraOffsetRight), Cam().transform.position);
	}
}
