using UnityEngine;

/// <summary>
/// A point of the road path: position, direction along the road, up and left.
/// </summary>
public class PathPoint
{
	public Vector3 v3Position;
	public Vector3 v3Tangent;
	public Vector3 v3Normal;
	public Vector3 v3Left;
}
