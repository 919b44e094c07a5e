using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The road frame at a path index: road position, direction, normal and right, and a position's
/// lateral distance from the road along the right direction.
/// </summary>
public class DynamicRoad
{
	#region VARIABLES
	public Vector3 m_v3CurrentWorldRoadPos = Vector3.zero;
	public Vector3 currentWorldRoadDirection = Vector3.forward;
	public Vector3 m_v3CurrentWorldRoadNormal = Vector3.up;
	public Vector3 m_v3CurrentWorldRoadRightDir = Vector3.right;
	public float m_fLateralRoadPos = 0.0f;
	#endregion

	#region PUBLIC_FUNCTIONS
	/// <summary>
	/// fPathIndex is a global path index; the frame is interpolated between its two path points.
	/// </summary>
	public void UpdateRoad(Vector3 v3Pos, float fPathIndex)
	{
		NeverEndingPath path = GameSingleton.Instance.pathAdapter;
		int nSubdivisionCount = 1 << path.VisualSubdivisionLevel;
		int nControlPoint = Mathf.FloorToInt(fPathIndex / nSubdivisionCount);
		Vector3 v3Offset;
		Transform pathTr;
		// Point 1 of the wrapper is the control point itself.
		IList<PathPoint> points = path.GetWrapperForLevel(nControlPoint, 2, path.VisualSubdivisionLevel, out v3Offset, out pathTr);
		PathPoint point = PathService.Interpolate(points, fPathIndex - nControlPoint * nSubdivisionCount + 1.0f);

		m_v3CurrentWorldRoadPos = v3Offset + pathTr.position + point.v3Position;
		currentWorldRoadDirection = point.v3Tangent.normalized;
		m_v3CurrentWorldRoadNormal = point.v3Normal.normalized;
		m_v3CurrentWorldRoadRightDir = -point.v3Left.normalized;
		m_fLateralRoadPos = Vector3.Dot(v3Pos - m_v3CurrentWorldRoadPos, m_v3CurrentWorldRoadRightDir);
	}
	#endregion
}
