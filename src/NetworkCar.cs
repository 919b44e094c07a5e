using UnityEngine;

/// <summary>
/// Network state of a car: the local player's car sends its rigidbody's state, a ghost's rigidbody
/// takes the state that the network gives it when m_bUpdateRigidbody is set.
/// </summary>
public class NetworkCar : MonoBehaviour
{
	#region Fields
	public Rigidbody m_Rigidbody;
	public Rigidbody m_playerRigidbody;
	public bool m_bUpdateRigidbody;
	#endregion

	#region Methods
	void Awake()
	{
		networkView.observed = this;
	}

	void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
	{
		if (m_Rigidbody == null)
		{
			return;
		}
		Vector3 v3Pos = m_Rigidbody.position;
		Quaternion qRot = m_Rigidbody.rotation;
		Vector3 v3Velocity = m_Rigidbody.velocity;
		Vector3 v3AngularVelocity = m_Rigidbody.angularVelocity;
		stream.Serialize(ref v3Pos);
		stream.Serialize(ref qRot);
		stream.Serialize(ref v3Velocity);
		stream.Serialize(ref v3AngularVelocity);
		if (stream.isReading && m_bUpdateRigidbody)
		{
			m_Rigidbody.position = v3Pos;
			m_Rigidbody.rotation = qRot;
			m_Rigidbody.velocity = v3Velocity;
			m_Rigidbody.angularVelocity = v3AngularVelocity;
		}
	}
	#endregion
}
