/*
 * Ties a traffic vehicle to a collision handler and a cut-scene flag.
 */
using UnityEngine;

public class TrafficCollider : MonoBehaviour
{
	public TrafficCollisionHandler CollisionEnterEvent;
	public TrafficVehicleBase vehicle;
	public bool bUsedInCutScene;
}
