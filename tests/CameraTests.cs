using System;
using UnityEngine;
using Xunit;
using static TestUtil;

// The chase camera that GameState gives the player car.
public class CameraTests : IDisposable
{
	public void Dispose()
	{
		CamSmoothFollow.s_stableHType = StableHorizonType.THRESHOLD;
		Assert.Empty(EngineHost.Exceptions);
	}

	GameState m_gs;
	CamSmoothFollow m_cam;
	FF_CarGameplay m_car;

	void Race(int nConflict = 0)
	{
		StartRace(ctx => ctx.selectedConflict = nConflict);
		m_gs = Racing();
		m_cam = Cam();
		m_car = m_gs.playerObj.GetComponent<FF_CarGameplay>();
	}

	Vector3 Offset() { return m_cam.transform.position - m_car.transform.position; }

	[Fact]
	public void FollowsTheCarOnTheRoadFrameFlightBendsAndVibration()
	{
		Race();
		Transform car = m_car.transform;
		DynamicRoad road = m_car.DynRoad;
		// Behind the car by the CZCamera's low-speed distance, above it by its height and the target offset.
		Near(Vector3.up * 3f - car.forward * 6f, Offset());
		Vector3 v3Target = car.position + Vector3.up + road.m_v3CurrentWorldRoadNormal;
		Near(m_cam.transform.forward, (v3Target - m_cam.transform.position).normalized);

		// 3 m right of the road's middle, the camera leans back toward it by 0.1 x 0.3 of that.
		car.position += road.m_v3CurrentWorldRoadRightDir * 3f;
		EngineHost.Frame();
		float fLateral = road.m_fLateralRoadPos;
		Assert.Equal(3f, fLateral, 2);
		Vector3 v3Base = Vector3.up * 3f - car.forward * 6f;
		Near(v3Base - road.m_v3CurrentWorldRoadRightDir * fLateral * 0.03f, Offset());

		// Half the flight height: farther back and lower by 0.1 of it, leaning 0.65 instead of 0.3.
		m_car.FlyingHeight = 5f;
		EngineHost.Frame();
		v3Base += -car.forward * 0.5f - road.m_v3CurrentWorldRoadNormal * 0.5f;
		Near(v3Base - road.m_v3CurrentWorldRoadRightDir * fLateral * 0.065f, Offset());

		// Bends ease the camera 0.05 of them down and to the side.
		m_car.FlyingFrontalBend = 10f;
		m_car.FlyingLateralBend = 10f;
		EngineHost.Run(5f);
		v3Base -= (road.m_v3CurrentWorldRoadNormal + road.m_v3CurrentWorldRoadRightDir) * 0.5f;
		Near(v3Base - road.m_v3CurrentWorldRoadRightDir * fLateral * 0.065f, Offset());

		m_cam.m_fVibrationMagnitude = 0.5f;
		EngineHost.Frame();
		Assert.Equal(0.5f, (Offset() - v3Base + road.m_v3CurrentWorldRoadRightDir * fLateral * 0.065f).magnitude, 3);
	}

	string State() { return Field<object>(m_cam, "m_endModeState").ToString(); }

	Transform Boss()
	{
		Transform boss = new GameObject("Boss").transform;
		boss.position = m_car.transform.TransformPoint(0f, 5f, 40f);
		boss.rotation = m_car.transform.rotation;
		m_cam.SetBossTransform(boss);
		m_car.m_bIsInEndMode = true;
		return boss;
	}

	[Fact]
	public void BossEndSequenceZoomsInEscapesZoomsOutAndTurnsAround()
	{
		Race();
		Vector3 v3Chase = m_cam.transform.position;
		Transform boss = Boss();
		EngineHost.Run(3.1f);
		Assert.Equal("ZOOM_IN", State());
		Vector3 v3BossShot = boss.position + boss.TransformDirection(4f, 2f, 13f);
		Near(v3BossShot, m_cam.transform.position);

		// The shot holds until the car waits for the player's click, then the boss escapes.
		m_car.m_bWaitForUserClickAfterWinBoss = true;
		EngineHost.Frame();
		Assert.Equal("ESCAPE", State());
		EngineHost.Run(2f);
		Near(v3BossShot, m_cam.transform.position);
		Near(m_cam.transform.forward, (boss.position - v3BossShot).normalized);
		EngineHost.Run(0.6f);
		Assert.Equal("ZOOM_OUT", State());
		Assert.True(EngineHost.RunUntil(() => State() == "TURN_AROUND", 2.6f));
		Near(v3Chase, m_cam.transform.position);
		// Over bossDelayAfterEscape it swings round to 5 m from the look point.
		EngineHost.Run(5f);
		Vector3 v3Look = m_car.transform.position + Vector3.up + m_car.DynRoad.m_v3CurrentWorldRoadNormal;
		Assert.Equal(5f, (m_cam.transform.position - v3Look).magnitude, 2);

		// In the last conflict there is no escape.
		Race(9);
		Boss();
		m_car.m_bWaitForUserClickAfterWinBoss = true;
		EngineHost.Run(3.1f);
		Assert.Equal("ZOOM_OUT", State());
	}

	float Roll() { return Mathf.DeltaAngle(0f, m_cam.transform.eulerAngles.z); }

	void Horizon(StableHorizonType type, float fGyro, float fSeconds)
	{
		CamSmoothFollow.s_stableHType = type;
		m_cam.m_fGyroH = fGyro;
		EngineHost.Run(fSeconds);
	}

	[Fact]
	public void StableHorizonRollsInEachMode()
	{
		Race();
		m_cam.m_bIsStableHorizonActivated = true;
		Horizon(StableHorizonType.NONE, 0.5f, 1f);
		Assert.Equal(0f, Roll(), 2);
		// A gyro of 1 is a 90 degree roll; at 30 fps DIRECT follows in one frame.
		Horizon(StableHorizonType.DIRECT, 0.5f, 1f / 30f);
		Assert.Equal(45f, Roll(), 2);
		Horizon(StableHorizonType.NONE, 0f, 1f / 30f);
		Assert.Equal(0f, Roll(), 2);
		// CONTINOUS follows faster for a larger gap.
		Horizon(StableHorizonType.CONTINOUS, 0.05f, 1f / 30f);
		Assert.InRange(Roll(), 0.3f, 0.6f);
		Horizon(StableHorizonType.NONE, 0f, 1f / 30f);
		Horizon(StableHorizonType.CONTINOUS, 0.5f, 1f / 30f);
		Assert.Equal(45f, Roll(), 2);
		Horizon(StableHorizonType.NONE, 0f, 1f / 30f);
		// THRESHOLD ignores a gap under 0.125, and eases in over 0.65 s past it.
		Horizon(StableHorizonType.THRESHOLD, 0.1f, 1f);
		Assert.Equal(0f, Roll(), 2);
		Horizon(StableHorizonType.THRESHOLD, 0.5f, 0.2f);
		Assert.InRange(Roll(), 1f, 40f);
		EngineHost.Run(2f);
		Assert.Equal(45f, Roll(), 1);
	}
}
