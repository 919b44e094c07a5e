using UnityEngine;

/// <summary>
/// Lifts the menu car off the ground while it flies (in the garage) and sets it back down after.
/// </summary>
public class FF_FlyingCar : MonoBehaviour
{
	public float m_fFlyingHeight = 0.5f;
	public float m_fSpeed = 1f;

	private bool m_bIsFlying;
	private Vector3 m_v3GroundPos;

	void Start()
	{
		m_v3GroundPos = transform.localPosition;
	}

	public void StartFlying()
	{
		m_bIsFlying = true;
	}

	public void StopFlying()
	{
		m_bIsFlying = false;
	}

	void Update()
	{
		Vector3 v3Target = m_v3GroundPos + Vector3.up * (m_bIsFlying ? m_fFlyingHeight : 0f);
		transform.localPosition = Vector3.MoveTowards(transform.localPosition, v3Target, m_fSpeed * Time.deltaTime);
	}
}
