using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestUtil;

// Traffic from a race started as EntryPoint does it, and the rules it rests on.
public class TrafficTests
{
	GameState m_gameState;
	TrafficManager m_traffic;
	NeverEndingPath m_path;

	void Race()
	{
		StartRace();
		m_gameState = Racing();
		m_traffic = m_gameState.GetComponent<TrafficManager>();
		m_path = GameSingleton.Instance.pathAdapter;
		EngineHost.Run(0.5f);
	}

	int[] Bubbles() { return Field<CyclicArray<TrafficBubble>>(m_traffic, "m_trafficBubbles").Select(b => b.nGlobalBubbleIndex).ToArray(); }
	List<FF_EnemyBase> Enemies() { return Field<List<FF_EnemyBase>>(m_traffic, "m_enemyList"); }
	List<IAI> PNJs() { return Field<List<IAI>>(m_traffic, "m_PNJs"); }
	int Live<T>() where T : Component { return Object.FindObjectsOfType(typeof(T)).Length; }

	// Drives the car along the road to a global path index, a small step a frame.
	void DriveTo(float fTarget)
	{
		float fIndex = m_path.currentPathPointIndex;
		float fStep = Mathf.Sign(fTarget - fIndex) * 0.25f;
		do
		{
			fIndex = Mathf.Abs(fTarget - fIndex) < 0.25f ? fTarget : fIndex + fStep;
			int nControlPoint = Mathf.FloorToInt(fIndex / 4f);
			Vector3 v3Origin;
			Transform tr;
			IList<PathPoint> points = m_path.GetWrapperForLevel(nControlPoint, 2, 2, out v3Origin, out tr);
			float fLocal = fIndex - nControlPoint * 4 + 1;
			int i = (int)fLocal;
			m_gameState.playerObj.transform.position = v3Origin + tr.position + Vector3.Lerp(points[i].v3Position, points[i + 1].v3Position, fLocal - i);
			EngineHost.Frame();
		} while (fIndex != fTarget);
		EngineHost.Run(0.5f);
		Assert.Equal(fTarget, m_path.currentPathPointIndex, 2);
	}

	[Fact]
	public void BubblesFollowTheCarBringingTheirSegmentsEncountersAndTheBoss()
	{
		Race();
		Assert.Equal(16f, m_path.currentPathPointIndex, 2);
		Assert.Equal(new[] { 0, 1, 2 }, Bubbles());
		// Segments 0-2: 2 + 2 + 3 obstacles, 1 + 1 collectibles; enemies of segments 0 and 1, then the limit of 2.
		Assert.Equal(7, Live<FF_ObstacleBase>());
		Assert.Equal(2, Live<FF_CollectibleBase>());
		Assert.Equal(new[] { "Enemy_0_13", "Enemy_1_9" }, Enemies().Select(e => e.name).ToArray());
		Assert.Equal(2, PNJs().Count);

		DriveTo(23.9f);
		Assert.Equal(new[] { 0, 1, 2 }, Bubbles());
		DriveTo(24.2f);
		Assert.Equal(new[] { 1, 2, 3 }, Bubbles());
		// Bubble 0 lost its obstacles, collectible and AI; bubble 3 brought 1 obstacle and 2 collectibles, no enemy.
		Assert.Equal(6, Live<FF_ObstacleBase>());
		Assert.Equal(3, Live<FF_CollectibleBase>());
		Assert.Equal(2, Enemies().Count);
		Assert.Same(Enemies()[1].m_steeringAI, Assert.Single(PNJs()));

		DriveTo(23.8f);
		Assert.Equal(new[] { 0, 1, 2 }, Bubbles());
		Assert.Equal(7, Live<FF_ObstacleBase>());
		Assert.Equal(2, Live<FF_CollectibleBase>());

		// A dead enemy frees a place: the next new bubble brings its enemy.
		Enemies()[0].m_enemyPreset.m_fHP = 0f;
		DriveTo(30f);
		Assert.Equal(new[] { 1, 2, 3 }, Bubbles());
		Assert.Equal("Enemy_3_5", Enemies().Last().name);

		DriveTo(88.5f);
		Assert.Equal(new[] { 5, 6, 7 }, Bubbles());
		FF_EnemyBase boss = Enemies().Single(e => e.m_type == FF_EnemyType.BOSS);
		Assert.Equal("Enemy_7_2", boss.name);
		Assert.True(m_gameState.m_bBossSpawned);
		DriveTo(104.5f);
		Assert.Equal(GameState.Phase.EndOfRace, m_gameState.phase);
		Assert.Single(Enemies(), e => e.m_type == FF_EnemyType.BOSS);
	}

	[Fact]
	public void RaceBelowMinusOneBringsRandomEncounters()
	{
		Race();
		Ctx.selectedRace = -2;
		foreach (FF_EnemyBase enemy in Enemies())
			enemy.m_enemyPreset.m_fHP = 0f;
		DriveTo(24.2f);
		TrafficBubble bubble = Field<CyclicArray<TrafficBubble>>(m_traffic, "m_trafficBubbles")[2];
		Assert.Equal(3, bubble.nGlobalBubbleIndex);
		Assert.Contains(Field<List<FF_ObstacleBase>>(m_traffic, "m_obstacleList"), o => o.m_bubbleRef == bubble);
		Assert.Single(Field<List<FF_CollectibleBase>>(m_traffic, "m_collectibleList"), c => c.m_bubbleRef == bubble);
		FF_EnemyBase random = Enemies().Last();
		Assert.Equal(FF_EnemyType.KAMIKAZE, random.m_type);
		Assert.StartsWith("Enemy_3_", random.name);
	}

	[Fact]
	public void PlayerTargetIsTheBestScoringEnemyThatAccepts()
	{
		Race();
		m_traffic.SetActive(false);
		FF_CarGameplay car = m_gameState.playerObj.GetComponent<FF_CarGameplay>();
		SteeringAI near = Enemies()[0].m_steeringAI, far = Enemies()[1].m_steeringAI;
		// The first enemy (behind the player, so no target) is moved 5 ahead, nearer than the second (9 ahead).
		Assert.Equal(0f, near.m_enemyBase.ComputeTargetScoreForPlayer());
		near.Instance.fBubblePathIndex = 5f;
		near.SetTrafficBubble(far.Instance.bubble);
		EngineHost.Frame();
		Assert.Same(near.m_enemyBase, car.m_shoots[0].m_target);
		Assert.Same(near.m_enemyBase, car.m_missiles.m_target);

		near.visual.gameObject.SetActiveRecursively(false);
		EngineHost.Frame();
		Assert.Same(far.m_enemyBase, car.m_shoots[0].m_target);

		far.m_enemyBase.m_enemyPreset.m_fHP = 0f;
		EngineHost.Frame();
		Assert.Null(car.m_shoots[0].m_target);
		Assert.Null(car.m_missiles.m_target);
	}

	[Fact]
	public void RangeQueriesAndInstanceSpeed()
	{
		Race();
		m_traffic.SetActive(false);
		SteeringAI ai = Enemies()[1].m_steeringAI;
		float fIndex = ai.GlobalPathIndex;
		Assert.True(m_traffic.IsInsideTraffic(ai));
		Assert.Equal(new UnitySteer.Helpers.IVehicle[] { ai }, m_traffic.GetVehiclesInRange(fIndex - 1f, fIndex, false));
		Assert.Empty(m_traffic.GetVehiclesInRange(fIndex + 0.1f, fIndex + 9f, false));
		// Outside the PNJs, the bounds are the bubbles' strict span.
		m_traffic.RemovePNJ(ai);
		Assert.True(m_traffic.IsInsideTraffic(ai));
		ai.Instance.fBubblePathIndex = -16f;
		ai.UpdateGlobalPathIndex();
		Assert.False(m_traffic.IsInsideTraffic(ai));
		ai.Instance.fBubblePathIndex = 32f;
		ai.UpdateGlobalPathIndex();
		Assert.False(m_traffic.IsInsideTraffic(ai));

		// Segment 1's obstacles sit at path indices 21 and 29.8.
		IList<UnitySteer.Helpers.ISphericalObstacle> obstacles = m_traffic.GetObstaclesInRange(20f, 22f);
		RoadObstacle obstacle = (RoadObstacle)Assert.Single(obstacles);
		Assert.Equal(new Vector3(-1.5f, 0f, 21f), obstacle.center);
		obstacle.gameObject.SetActiveRecursively(false);
		Assert.Empty(m_traffic.GetObstaclesInRange(20f, 22f));
		Assert.Single(m_traffic.GetObstaclesInRange(29f, 30f));

		TrafficInstance instance = new TrafficInstance();
		instance.fLaneIndex = 1.5f;
		Assert.Equal(3.5f, m_traffic.GetInstanceSpeed(instance));
		instance.fLaneIndex = -2.5f;
		Assert.Equal(3f, m_traffic.GetInstanceSpeed(instance));
	}

	[Fact]
	public void AIWrapsBetweenBubblesByTheValidBubblePathIndex()
	{
		Race();
		m_traffic.SetActive(false);
		CyclicArray<TrafficBubble> bubbles = Field<CyclicArray<TrafficBubble>>(m_traffic, "m_trafficBubbles");
		SteeringAI ai = Enemies()[1].m_steeringAI;
		TrafficInstance instance = ai.Instance;

		System.Action<int, float> place = (nBubble, fIndex) => { instance.fBubblePathIndex = fIndex; instance.fLaneIndex = 3f; ai.SetTrafficBubble(bubbles[nBubble]); EngineHost.Frame(); };
		place(1, 17.3f);
		Assert.Same(bubbles[2], instance.bubble);
		Assert.Equal(1.3f, instance.fBubblePathIndex, 4);
		Assert.Equal(33.3f, ai.GlobalPathIndex, 4);
		place(1, 0.4f);
		Assert.Same(bubbles[0], instance.bubble);
		Assert.Equal(16.4f, instance.fBubblePathIndex, 4);
		// Past the last bubble the AI is pulled back, before the first one it is put at its start; both reset the lane.
		place(2, 17.3f);
		Assert.Same(bubbles[2], instance.bubble);
		Assert.Equal(15.9f, instance.fBubblePathIndex, 4);
		Assert.Equal(1.5f, instance.fLaneIndex);
		place(0, 0.4f);
		Assert.Same(bubbles[0], instance.bubble);
		Assert.Equal(1.1f, instance.fBubblePathIndex, 4);
		Assert.Equal(1.1f, ai.GlobalPathIndex, 4);
		Assert.Equal(1.5f, instance.fLaneIndex);
	}

	[Fact]
	public void DestroyedBeforeInitItLeavesWithoutError()
	{
		EngineHost.Reset();
		Object.Destroy(new GameObject("Traffic").AddComponent<TrafficManager>().gameObject);
		EngineHost.Frame();
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RndArrayChoosesWithoutRepeatsAndIgnoresOutOfRange()
	{
		EngineHost.Reset();
		RndArray array = new RndArray(5);
		array.SetValueAsChoosen(1);
		array.SetValueAsChoosen(-1);
		array.SetValueAsChoosen(5);
		array.SetValueAsAvailable(7);
		Assert.Equal(4, array.GetNbrLeft());
		int[] values = { array.ChooseValue(), array.ChooseValue(), array.ChooseValue(), array.ChooseValue() };
		Assert.Equal(new[] { 0, 2, 3, 4 }, values.OrderBy(v => v).ToArray());
		Assert.Equal(0, array.GetNbrLeft());
		array.SetValueAsAvailable(3);
		Assert.Equal(3, array.ChooseValue());
	}
}
