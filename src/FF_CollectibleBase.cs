/*
 * A collectible's type and bubble; Destroy removes its whole game object.
 */
using UnityEngine;

public class FF_CollectibleBase : MonoBehaviour
{
	public FF_CollectibleType m_type;
	public TrafficBubble m_bubbleRef;

	public void Destroy()
	{
		Destroy(gameObject);
	}
}
