/*
 * Serializable placement of one collectible: its type, segment, road and height positions.
 */
using UnityEngine;

[System.Serializable]
public class FF_CollectibleData
{
	public FF_CollectibleType m_type;
	public float m_fSegmentPos;
	public float m_fRoadPos;
	public float m_fHeightPos;
}
