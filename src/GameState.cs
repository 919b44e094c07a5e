using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the race from resources (road, player car, HUD, chase camera, traffic), runs the
/// countdown, and ends the race once the player passes RaceLength and has a rank.
/// </summary>
public class GameState : MonoBehaviour
{
	#region VARIABLES
	public enum Phase
	{
		Initialization,
		Racing,
		EndOfRace
	}

	public Phase phase = Phase.Initialization;
	public GameObject playerObj;
	public Hud hud;
	public bool m_bEndOfRace = false;
	public bool m_bBossSpawned = false;
	/// <summary>
	/// Global path index of the race's end (the track's end control point).
	/// </summary>
	public float RaceLength;

	private const float m_fReadyDuration = 2.0f;
	private const float m_fGoDuration = 1.0f;

	private GameContext m_context;
	private RaceConfig m_raceConfig;
	private CZCamera m_camera;
	private TrafficManager m_trafficManager;
	private int m_nFinishedCount = 0;
	#endregion

	#region BASE_FUNCTIONS
	private IEnumerator Start()
	{
		GameSingleton singleton = GameSingleton.Instance;
		m_context = singleton.context;
		AssetHolder assets = singleton.assetHolder;

		m_raceConfig = assets.GetFreeRunConfig(m_context.selectedRace);
		Instantiate(assets.GetTrackConfig(m_raceConfig.tracks[0]));
		NeverEndingPath path = singleton.pathAdapter;
		RaceLength = path.endControlPointIndex << path.VisualSubdivisionLevel;

		DynamicRoad startRoad = new DynamicRoad();
		startRoad.UpdateRoad(Vector3.zero, path.currentPathPointIndex);
		playerObj = (GameObject)Instantiate(assets.GetPlayable_Car(m_context.selectedCar), startRoad.m_v3CurrentWorldRoadPos,
		                                    Quaternion.LookRotation(startRoad.currentWorldRoadDirection, startRoad.m_v3CurrentWorldRoadNormal));
		FF_CarGameplay car = playerObj.GetComponent<FF_CarGameplay>();

		hud = ((GameObject)Instantiate(assets.Hud_Prefab)).GetComponent<Hud>();
		m_camera = ((GameObject)Instantiate(assets.Camera_Prefab)).GetComponent<CZCamera>();
		m_camera.GetComponent<CamSmoothFollow>().SetTarget(playerObj.transform, car);

		m_trafficManager = gameObject.AddComponent<TrafficManager>();
		m_trafficManager.Init(car);
		Debug.Log("GameState: race built, race " + m_context.selectedRace + ", length " + RaceLength);

		hud.SetCountDown(Hud.CountDownType.READY);
		Debug.Log("GameState: READY");
		yield return new WaitForSeconds(m_fReadyDuration);

		hud.SetCountDown(Hud.CountDownType.GO);
		phase = Phase.Racing;
		m_trafficManager.SetActive(true);
		Debug.Log("GameState: GO, racing");
		yield return new WaitForSeconds(m_fGoDuration);
		hud.SetCountDown(Hud.CountDownType.Count);

		while (path.currentPathPointIndex <= RaceLength)
		{
			yield return null;
		}
		Debug.Log("GameState: finish line passed");
		if (m_context.raceMode == RaceMode.Multi)
		{
			m_context.netRcpMsg.SendRcpMsgFinishLine(m_context.nNetPlayerId);
		}
		else
		{
			Racing_OnFinishLine(m_context.nNetPlayerId);
		}
	}
	#endregion

	#region PUBLIC_FUNCTIONS
	public float GetTrafficFactor()
	{
		return m_raceConfig.trafficFactor;
	}

	/// <summary>
	/// Ranks a finisher in arrival order; called alone, or on the server from the finish message,
	/// which then tells the other players.
	/// </summary>
	public void Racing_OnFinishLine(int nPlayerId)
	{
		++m_nFinishedCount;
		if (m_context.raceMode == RaceMode.Multi)
		{
			m_context.netRcpMsg.SendRcpMsgEndGame(nPlayerId + "#" + m_nFinishedCount);
		}
		Racing_OnFinishLine(nPlayerId, m_nFinishedCount);
	}

	/// <summary>
	/// A player's rank is known; the local player's ends the race and shows the end panel.
	/// </summary>
	public void Racing_OnFinishLine(int nPlayerId, float fRank)
	{
		if (nPlayerId != m_context.nNetPlayerId || m_bEndOfRace)
			return;

		int nPlayerRank = (int)fRank;
		phase = Phase.EndOfRace;
		m_bEndOfRace = true;
		m_camera.GetComponent<CamSmoothFollow>().m_bCutScenePlaying = true;
		Debug.Log("GameState: end of race, rank " + nPlayerRank);

		// Ranking[i] is player i's rank; the other players take the remaining ranks in order.
		List<int> ranking = new List<int>();
		int nOtherRank = 1;
		int nPlayerCount = (m_context.raceMode == RaceMode.Multi) ? m_context.nOtherCount + 1 : 1;
		for (int i = 0; i < nPlayerCount; ++i)
		{
			if (i == m_context.nNetPlayerId)
			{
				ranking.Add(nPlayerRank);
				continue;
			}
			if (nOtherRank == nPlayerRank)
				++nOtherRank;
			ranking.Add(nOtherRank++);
		}
		StartCoroutine(hud.ShowEndingMessage(ranking, null, m_camera, playerObj, false, 0, 0, 0, null, m_raceConfig));
	}
	#endregion
}
