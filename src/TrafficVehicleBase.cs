/*
 * A traffic vehicle's instance, speed and radius; SetVisible shows or hides it with its children.
 */
using UnityEngine;

public class TrafficVehicleBase : MonoBehaviour
{
	public TrafficInstance instance;
	public float speed;
	public float ScaledRadius;

	public void SetVisible(bool bVisible)
	{
		gameObject.SetActiveRecursively(bVisible);
	}
}
