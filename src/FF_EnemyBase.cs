using UnityEngine;

/// <summary>
/// An enemy on the road, driven by its SteeringAI. Its preset is its own copy: m_fHP is its life.
/// </summary>
public class FF_EnemyBase : MonoBehaviour
{
	public FF_EnemyType m_type;
	public FF_EnemyPreset m_enemyPreset;
	public SteeringAI m_steeringAI;
	public FF_CarGameplay m_playerCar;

	#region public methods
	public void EnableSteering(bool bEnable)
	{
		m_steeringAI.enabled = bEnable;
	}

	public void Destroy()
	{
		m_steeringAI.m_trafficManager.RemovePNJ(m_steeringAI);
		Destroy(gameObject);
	}

	/// <summary>
	/// 0 when dead, behind the player or farther ahead than the preset's target range; otherwise higher when nearer.
	/// </summary>
	public float ComputeTargetScoreForPlayer()
	{
		float fDistance = m_steeringAI.GlobalPathIndex - GameSingleton.Instance.pathAdapter.currentPathPointIndex;
		if (m_enemyPreset.m_fHP <= 0F || fDistance < 0F || fDistance > m_enemyPreset.m_fTargetRange)
			return 0F;

		return m_enemyPreset.m_fTargetRange - fDistance;
	}

	/// <summary>
	/// Makes this enemy the target of the player's shoots and missiles. An enemy not shown (its visual
	/// inactive) cannot be aimed at and refuses.
	/// </summary>
	public bool ChooseMeForPlayerTarget()
	{
		if (!m_steeringAI.visual.gameObject.active)
			return false;

		foreach (FF_ShootsBase shoot in m_playerCar.m_shoots)
			shoot.m_target = this;
		m_playerCar.m_missiles.m_target = this;
		return true;
	}
	#endregion
}
