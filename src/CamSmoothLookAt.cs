/*
 * Moves a free camera from the Sideways, Upwards and Forwards input axes while it keeps turning
 * toward a target. A desired position m_Pos is integrated from input, and the transform eases
 * toward it. The scroll wheel sets a clamped field of view, and the saved value is restored on
 * disable.
 */
using UnityEngine;

public class CamSmoothLookAt : MonoBehaviour {
	
	public Transform target;
	
	private Vector3 m_Pos;
	
	private float m_fov = 0.0f;
	private float m_savedFov = 0.0f;
	
	private Camera m_Camera;
	
	private float damping = 6.0f;
	
	private float minFov = 10.0f;
	private float maxFov = 60.0f;
	private float fovSensitivity = 20.0f;
	private float fovDamping = 4.0f;
	
	private float moveSpeed = 2.0f;
	private float moveDamping = 5.0f;
	
	void Start () {
		m_Pos = transform.position;
		
		m_Camera = GetComponent<Camera>();
		if ( m_Camera )
		{
			m_fov = m_Camera.fieldOfView;
			m_savedFov = m_Camera.fieldOfView;
		}
		
		if ( rigidbody )
			rigidbody.freezeRotation = true;
	}
	
	void OnEnable()
	{
		// Resyncing here stops the camera from drifting back to a position stored before it was
		// disabled.
		m_Pos = transform.position;
		
		if ( m_Camera )
		{
			m_fov = m_Camera.fieldOfView;
		}
	}
	
	void OnDisable()
	{
		if ( m_Camera )
		{
			m_Camera.fieldOfView = m_savedFov;
		}
	}
	
	void LateUpdate ()
	{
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
		
		// Update Position
		
		float step = moveSpeed * Time.deltaTime;
		
		m_Pos += Input.GetAxis("Sideways") * transform.right * step;
		m_Pos += Input.GetAxis("Upwards") * transform.up * step;
		// Forward motion is flattened to the horizontal plane, so looking up or down does not
		// change the height.
		m_Pos += Input.GetAxis("Forwards") * new Vector3(transform.forward.x, 0.0f, transform.forward.z).normalized * step;
		
		transform.position = Vector3.Lerp(transform.position, m_Pos, moveDamping * Time.deltaTime);
		
		// Update Rotation
		
		Quaternion rotation = Quaternion.LookRotation(tgpos - transform.position);
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);
		
		// Update Fov
		
		if (m_Camera)
		{
			// A scroll of 0.1 narrows the target FOV by 2 degrees, kept within 10 to 60.
			m_fov -= Input.GetAxis("Mouse ScrollWheel") * fovSensitivity;
			m_fov = Mathf.Clamp(m_fov, minFov, maxFov);
			
			m_Camera.fieldOfView = Mathf.Lerp(m_Camera.fieldOfView, m_fov, fovDamping * Time.deltaTime);
		}
	}
}
