using UnityEngine;
using UnitySteer.Helpers;

/// <summary>
/// The AI of an enemy in the traffic. It registers with the traffic manager on its first frame, then drives
/// along its lane while inside the traffic: forward on positive lanes, backward on negative ones.
/// </summary>
public class SteeringAI : MonoBehaviour, IAI, IVehicle
{
	public bool m_bDebugSetTrafficBubble;
	public SteeringAIVisual visual;
	public FF_EnemyBase m_enemyBase;
	public TrafficManager m_trafficManager;
	public float m_fHeightPos;
	public float m_fGlobalPathIndex;

	#region private parameters
	private TrafficInstance m_instance;
	#endregion

	#region properties
	public float GlobalPathIndex
	{
		get { return m_fGlobalPathIndex; }
	}

	public TrafficInstance Instance
	{
		get { return m_instance; }
		set { m_instance = value; }
	}
	#endregion

	#region public methods
	public void SetTrafficBubble(TrafficBubble bubble)
	{
		m_instance.bubble = bubble;
		UpdateGlobalPathIndex();
	}

	public void UpdateGlobalPathIndex()
	{
		// Without a bubble the index stays where it was.
		if (m_instance.bubble != null)
			m_fGlobalPathIndex = m_instance.bubble.nGlobalBubbleIndex * m_trafficManager.PathIndexPerBubble + m_instance.fBubblePathIndex;
	}
	#endregion

	#region private methods
	private void Start()
	{
		m_trafficManager.AddPNJ(this);
	}

	private void Update()
	{
		if (m_instance.bubble == null || !m_trafficManager.IsInsideTraffic(this))
			return;

		m_instance.fBubblePathIndex += Mathf.Sign(m_instance.fLaneIndex) * m_trafficManager.GetInstanceSpeed(m_instance) * Time.deltaTime;
		UpdateGlobalPathIndex();

		Quaternion rotation;
		transform.position = PathService.ComputeRoadPosition(m_instance.bubble, m_instance.fBubblePathIndex, m_instance.fLaneIndex, m_fHeightPos, out rotation);
		transform.rotation = rotation;
	}
	#endregion
}
