using UnityEngine;

/// <summary>
/// Chase camera settings per speed; element 0 is the low-speed distance and height that
/// CamSmoothFollow.SetTarget starts with.
/// </summary>
public class CZCamera : MonoBehaviour
{
	public float[] lowSpeedDistance;
	public float[] lowSpeedHeight;
}
