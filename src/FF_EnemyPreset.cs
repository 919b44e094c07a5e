using UnityEngine;

/// <summary>
/// An enemy's settings. Each enemy gets its own copy, whose m_fHP is its life.
/// </summary>
public class FF_EnemyPreset : MonoBehaviour
{
	public float m_fHP = 100F;
	/// <summary>
	/// How far ahead of the player (path indices) it can be its target.
	/// </summary>
	public float m_fTargetRange = 32F;
}
