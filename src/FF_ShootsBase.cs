using UnityEngine;

/// <summary>
/// A player weapon; m_target is the enemy it aims at, chosen by the traffic manager.
/// </summary>
public class FF_ShootsBase : MonoBehaviour
{
	public FF_EnemyBase m_target;

	public void ResetTarget()
	{
		m_target = null;
	}
}
