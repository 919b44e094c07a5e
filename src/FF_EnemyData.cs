using UnityEngine;

[System.Serializable]
public class FF_EnemyData
{
	public FF_EnemyType m_type;
	public float m_fSegmentPos;
	public float m_fRoadPos;
	public float m_fHeightPos;
	/// <summary>
	/// One entry per difficulty: is the enemy there at that difficulty.
	/// </summary>
	public bool[] m_bCupPresenceArray;
}
