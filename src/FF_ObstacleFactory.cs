using UnityEngine;

public static class FF_ObstacleFactory
{
	/// <summary>
	/// One obstacle of the data's type per lane of its width, side by side around its road position, at its
	/// place along the bubble. Each one's RoadObstacle gets its global path index and lane.
	/// </summary>
	public static FF_ObstacleBase[] CreateObstacles(FF_ObstacleData obstacleData, int nDifficulty, TrafficBubble bubble, Transform parent)
	{
		GameObject prefab = AssetHolder.get().GetObstacle((int)obstacleData.m_type);
		int nPathIndexPerBubble = bubble.pathPoints.Count - 3;
		float fBubblePathIndex = PathService.ComputeBubblePathIndex(bubble, obstacleData.m_fSegmentPos);
		FF_ObstacleBase[] obstacles = new FF_ObstacleBase[Mathf.Max(1, Mathf.RoundToInt(obstacleData.m_fWidthInLane))];

		for (int i = 0; i < obstacles.Length; i++)
		{
			float fRoadPos = obstacleData.m_fRoadPos + i - (obstacles.Length - 1) * 0.5F;
			Quaternion rotation;
			Vector3 position = PathService.ComputeRoadPosition(bubble, fBubblePathIndex, fRoadPos, 0F, out rotation);
			GameObject goObstacle = (GameObject)Object.Instantiate(prefab, position, rotation);
			goObstacle.transform.parent = parent;

			obstacles[i] = goObstacle.GetComponent<FF_ObstacleBase>();
			obstacles[i].m_type = obstacleData.m_type;
			obstacles[i].m_visualTransform.GetComponent<RoadObstacle>().UpdateObstacle(bubble.nGlobalBubbleIndex * nPathIndexPerBubble + fBubblePathIndex, fRoadPos, GameContext.LANE_WIDTH * 0.5F);
		}
		return obstacles;
	}
}
