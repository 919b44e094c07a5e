/*
 * Turns the object about the vertical axis only, facing away from the camera at its own height.
 */
using UnityEngine;

public class YUpBillboard : MonoBehaviour {
	
	public Transform m_Camera;
	
	
	void Update () {
		if (m_Camera != null)
		{
			Vector3 v = m_Camera.position;
			v.y = transform.position.y;
			
			Vector3 look = transform.position - v;
			
			transform.rotation = Quaternion.LookRotation(look, Vector3.up);
		}
	}
}
