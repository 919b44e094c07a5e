/*
 * Serializable obstacle placement; the factory rounds m_fWidthInLane into how many lanes it spans.
 */
using UnityEngine;

[System.Serializable]
public class FF_ObstacleData
{
	public FF_ObstacleType m_type;
	public float m_fSegmentPos;
	public float m_fRoadPos;
	public float m_fWidthInLane = 1F;
}
