using UnityEngine;

public class FF_ObstacleBase : MonoBehaviour
{
	public FF_ObstacleType m_type;
	/// <summary>
	/// The shown part, which carries the RoadObstacle.
	/// </summary>
	public Transform m_visualTransform;
	public TrafficBubble m_bubbleRef;

	public void Destroy()
	{
		Destroy(gameObject);
	}
}
