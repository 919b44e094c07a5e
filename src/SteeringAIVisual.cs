using UnityEngine;
using UnitySteer.Helpers;

/// <summary>
/// The shown part of an AI; its vehicle is the AI that drives it.
/// </summary>
public class SteeringAIVisual : MonoBehaviour
{
	public SteeringAI m_steeringAI;

	public IVehicle vehicle
	{
		get { return m_steeringAI; }
	}
}
