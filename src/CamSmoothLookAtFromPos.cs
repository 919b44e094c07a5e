/*
 * Each LateUpdate, turns the camera toward the target's center of mass, or its position if it has
 * no rigidbody. When pos is set, it keeps the camera above pos and offset along its own forward
 * axis.
 */
using UnityEngine;

public class CamSmoothLookAtFromPos : MonoBehaviour {

	public Transform pos;
	public Transform target;	
	public float damping = 6.0f;
	public float positionZ = -10.0f;
	public float positionY = 2.0f;
	
	
	void LateUpdate () {
		if (!target)
			return;
		
		Vector3 tgpos;
		if ( target.rigidbody )
		{
			tgpos = target.rigidbody.worldCenterOfMass;
		}
		else
		{
			tgpos = target.position;
		}
		
		// Update Rotation
		
		Quaternion rotation = Quaternion.LookRotation(tgpos - transform.position);
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);
		
		// Update Position
		
		if ( pos )
		{
			// The negative positionZ places the camera behind pos along the direction it is
			// already facing.
			transform.position = pos.transform.position + (Vector3.up * positionY) + (transform.forward * positionZ);
		}

	}
	
	void Start()
	{
		if ( rigidbody )
			rigidbody.freezeRotation = true;
	}
}
