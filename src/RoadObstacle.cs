using UnityEngine;
using UnitySteer.Helpers;

/// <summary>
/// An obstacle on the road in path space: center.x is the lane index, center.z the global path index.
/// </summary>
public class RoadObstacle : MonoBehaviour, ISphericalObstacle
{
	public Vector3 center;
	public float radius;

	public bool isVisible
	{
		get { return gameObject.active; }
	}

	public void UpdateObstacle(float fPathIndex, float fLaneIndex, float fRadius)
	{
		center = new Vector3(fLaneIndex, 0F, fPathIndex);
		radius = fRadius;
	}
}
