/*
 * Moves a credits transform up at m_fSpeed units per second from where it started. Once it has
 * risen m_fRollLength, scrolling stops and CreditsFinishedEvent fires a single time. Awake records
 * the start position and hides the roll, and StartScrolling resets and shows it. StopScrolling
 * hides it without raising the event.
 */
using UnityEngine;

/// <summary>
/// Scrolls the credits roll upward; CreditsFinishedEvent is raised once the roll has gone by.
/// </summary>
public class CreditsScroller : MonoBehaviour
{
	#region Inspector
	public Transform m_creditsTr;
	public float m_fSpeed = 2f;
	public float m_fRollLength = 40f;
	#endregion

	public event CreditsFinishedHandler CreditsFinishedEvent;

	private bool m_bIsScrolling;
	private Vector3 m_v3StartPos;

	void Awake()
	{
		m_v3StartPos = m_creditsTr.localPosition;
		m_creditsTr.gameObject.SetActiveRecursively(false);
	}

	public void StartScrolling()
	{
		m_creditsTr.localPosition = m_v3StartPos;
		m_creditsTr.gameObject.SetActiveRecursively(true);
		m_bIsScrolling = true;
	}

	public void StopScrolling()
	{
		m_bIsScrolling = false;
		m_creditsTr.gameObject.SetActiveRecursively(false);
	}

	void Update()
	{
		if (!m_bIsScrolling)
		{
			return;
		}
		m_creditsTr.localPosition += Vector3.up * (m_fSpeed * Time.deltaTime);
		// At the defaults, 40 units at 2 units per second take 20 seconds.
		if (m_creditsTr.localPosition.y - m_v3StartPos.y >= m_fRollLength)
		{
			m_bIsScrolling = false;
			if (CreditsFinishedEvent != null)
			{
				CreditsFinishedEvent();
			}
		}
	}
}
