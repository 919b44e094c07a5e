using UnityEngine;

public static class FF_EnemyFactory
{
	/// <summary>
	/// The enemy prefab of the data's type, with its own copy of the type's preset and its AI placed at the
	/// global path index; the AI joins the traffic manager (the parent's) once it steers.
	/// </summary>
	public static FF_EnemyBase CreateEnemy(FF_EnemyData enemyData, FF_CarGameplay playerCar, Transform parent, float fGlobalPathIndex, Vector3 position, Quaternion rotation, string sId)
	{
		AssetHolder assetHolder = AssetHolder.get();
		GameObject goEnemy = (GameObject)Object.Instantiate(assetHolder.GetEnemy(enemyData.m_type), position, rotation);
		goEnemy.name = sId;
		goEnemy.transform.parent = parent;

		FF_EnemyBase enemy = goEnemy.GetComponent<FF_EnemyBase>();
		enemy.m_type = enemyData.m_type;
		enemy.m_playerCar = playerCar;
		GameObject goPreset = (GameObject)Object.Instantiate(assetHolder.GetEnemyPreset((int)enemyData.m_type).gameObject);
		goPreset.transform.parent = goEnemy.transform;
		enemy.m_enemyPreset = goPreset.GetComponent<FF_EnemyPreset>();

		SteeringAI steeringAI = enemy.m_steeringAI;
		steeringAI.m_trafficManager = parent.GetComponent<TrafficManager>();
		steeringAI.m_fHeightPos = enemyData.m_fHeightPos;
		steeringAI.m_fGlobalPathIndex = fGlobalPathIndex;
		TrafficInstance instance = new TrafficInstance();
		instance.fBubblePathIndex = Mathf.Repeat(fGlobalPathIndex, steeringAI.m_trafficManager.PathIndexPerBubble);
		instance.nInitialLaneIndex = (int)enemyData.m_fRoadPos;
		instance.fLaneIndex = instance.m_fInitLaneIndex = enemyData.m_fRoadPos;
		steeringAI.Instance = instance;
		// Steering (and so joining the traffic) waits for the traffic to be active.
		enemy.EnableSteering(steeringAI.m_trafficManager.IsActive());
		return enemy;
	}
}
