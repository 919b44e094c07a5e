using UnityEngine;

/// <summary>
/// What one segment of the road (4 control points) holds.
/// </summary>
[System.Serializable]
public class SegmentData
{
	public float minWidth = 40F;
	public bool generateTunnel;
	public FF_ObstacleData[] obstacleDataArray;
	public FF_EnemyData[] enemyDataArray;
	public FF_CollectibleData[] collectibleDataArray;
}
