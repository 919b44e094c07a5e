using UnityEngine;

/// <summary>
/// The player car's state read by the camera, the HUD and the traffic manager. Its driving is not
/// here: whatever moves the car moves its transform, and the road frame follows it.
/// </summary>
public class FF_CarGameplay : MonoBehaviour
{
	#region VARIABLES
	public Vector3 kinematicVelocity = Vector3.zero;
	public bool isFlying = false;
	public bool isGrounded = true;
	public bool isBackTrack = false;
	public float FlyingHeight = 0.0f;
	public float FlyingHeightMax = 10.0f;
	public float FlyingFrontalBend = 0.0f;
	public float FlyingLateralBend = 0.0f;
	public bool m_bIsInEndMode = false;
	public bool m_bWaitForUserClickAfterWinBoss = false;
	public float roadForwardDot = 0.2f;

	public FF_ShootsBase[] m_shoots;
	public FF_Missiles m_missiles;

	public DynamicRoad DynRoad { get; private set; }
	#endregion

	#region BASE_FUNCTIONS
	private void Awake()
	{
		DynRoad = new DynamicRoad();
	}

	private void Update()
	{
		NeverEndingPath path = GameSingleton.Instance.pathAdapter;
		if (path != null)
		{
			DynRoad.UpdateRoad(transform.position, path.currentPathPointIndex);
			isBackTrack = Vector3.Dot(transform.forward, DynRoad.currentWorldRoadDirection) < 0.0f;
		}
	}
	#endregion

	#region PUBLIC_FUNCTIONS
	/// <summary>
	/// Aiming reticles are not part of this build; the camera calls this once it is placed.
	/// </summary>
	public void UpdateReticles()
	{
	}
	#endregion
}
