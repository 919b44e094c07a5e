using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The track's road path, built from the ControlPointInfo children, taken as a loop: a path index past either
/// end goes on around it, so the road never ends and indices keep growing. Each control point interval is cut
/// into 2^VisualSubdivisionLevel path points; path index = control point index * 2^VisualSubdivisionLevel.
/// </summary>
[AddComponentMenu("Crazy Cars/Road/Never Ending Path")]
public class NeverEndingPath : MonoBehaviour
{
	public int VisualSubdivisionLevel = 2;
	public int startControlPointIndex = 0;
	public int endControlPointIndex = 0;
	/// <summary>
	/// One segment for every 4 control points.
	/// </summary>
	public SegmentData[] m_segmentDataArray;

	[HideInInspector]
	public float meter2VisualPathIndex;
	/// <summary>
	/// The player car's position projected on the path, and which way it moved last frame.
	/// </summary>
	[HideInInspector]
	public float currentPathPointIndex;
	[HideInInspector]
	public PathDirection currentDirection = PathDirection.None;

	#region private parameters
	private const int SearchControlPointCount = 2;
	private ControlPointInfo[] m_controlPoints;
	#endregion

	#region public methods
	public int GetSegmentDataCount()
	{
		return m_segmentDataArray.Length;
	}

	/// <summary>
	/// The segment holding a control point.
	/// </summary>
	public SegmentData GetSegmentData(int nControlPointIndex)
	{
		int nCount = m_segmentDataArray.Length;
		return m_segmentDataArray[(Mathf.FloorToInt(nControlPointIndex / 4F) % nCount + nCount) % nCount];
	}

	/// <summary>
	/// The path points of nControlPointCount control points from nControlPointIndex at a subdivision level, with
	/// one more point before and after: point 1 is the first control point. Positions are relative to
	/// v3Position + pathTransform.position, which is that control point.
	/// </summary>
	public IList<PathPoint> GetWrapperForLevel(int nControlPointIndex, int nControlPointCount, int nLevel, out Vector3 v3Position, out Transform pathTransform)
	{
		int nSubdivisionCount = 1 << nLevel;
		int nFirstPathIndex = nControlPointIndex * nSubdivisionCount - 1;
		Vector3 v3Origin = ComputePathPoint(nFirstPathIndex + 1, nSubdivisionCount, Vector3.zero).v3Position;

		PathPoint[] pathPoints = new PathPoint[(nControlPointCount - 1) * nSubdivisionCount + 3];
		for (int i = 0; i < pathPoints.Length; i++)
			pathPoints[i] = ComputePathPoint(nFirstPathIndex + i, nSubdivisionCount, v3Origin);

		pathTransform = transform;
		v3Position = v3Origin - transform.position;
		return pathPoints;
	}
	#endregion

	#region private methods
	private void Awake()
	{
		GameSingleton.Instance.pathAdapter = this;

		m_controlPoints = GetComponentsInChildren<ControlPointInfo>();
		foreach (ControlPointInfo controlPoint in m_controlPoints)
			controlPoint.SynchronizeData();

		float fLength = 0F;
		for (int i = 0; i < m_controlPoints.Length; i++)
			fLength += Vector3.Distance(GetControlPoint(i).position, GetControlPoint(i + 1).position);
		meter2VisualPathIndex = (m_controlPoints.Length << VisualSubdivisionLevel) / fLength;

		currentPathPointIndex = startControlPointIndex << VisualSubdivisionLevel;
	}

	/// <summary>
	/// Projects the player car on the path points near the last index.
	/// </summary>
	private void Update()
	{
		GameState gameState = GameSingleton.Instance.gameState;
		if (gameState == null || gameState.playerObj == null)
			return;

		Vector3 v3CarPosition = gameState.playerObj.transform.position;
		int nSubdivisionCount = 1 << VisualSubdivisionLevel;
		int nFirstPathIndex = Mathf.FloorToInt(currentPathPointIndex) - SearchControlPointCount * nSubdivisionCount;
		float fBestSqrDistance = float.MaxValue;
		float fPathIndex = currentPathPointIndex;
		Vector3 v3Start = ComputePathPoint(nFirstPathIndex, nSubdivisionCount, Vector3.zero).v3Position;

		for (int i = nFirstPathIndex; i < nFirstPathIndex + 2 * SearchControlPointCount * nSubdivisionCount; i++)
		{
			Vector3 v3End = ComputePathPoint(i + 1, nSubdivisionCount, Vector3.zero).v3Position;
			Vector3 v3Segment = v3End - v3Start;
			float fFactor = Mathf.Clamp01(Vector3.Dot(v3CarPosition - v3Start, v3Segment) / v3Segment.sqrMagnitude);
			float fSqrDistance = (v3Start + v3Segment * fFactor - v3CarPosition).sqrMagnitude;
			if (fSqrDistance < fBestSqrDistance)
			{
				fBestSqrDistance = fSqrDistance;
				fPathIndex = i + fFactor;
			}
			v3Start = v3End;
		}

		currentDirection = fPathIndex > currentPathPointIndex ? PathDirection.Forwards : (fPathIndex < currentPathPointIndex ? PathDirection.Backwards : PathDirection.None);
		currentPathPointIndex = fPathIndex;
	}

	private ControlPointData GetControlPoint(int nIndex)
	{
		int nCount = m_controlPoints.Length;
		return m_controlPoints[(nIndex % nCount + nCount) % nCount].data;
	}

	/// <summary>
	/// Catmull-Rom through the control points; the normal turns from one control point's up to the next one's.
	/// </summary>
	private PathPoint ComputePathPoint(int nPathIndex, int nSubdivisionCount, Vector3 v3Origin)
	{
		int nControlPointIndex = Mathf.FloorToInt((float)nPathIndex / nSubdivisionCount);
		float t = (float)(nPathIndex - nControlPointIndex * nSubdivisionCount) / nSubdivisionCount;
		Vector3 p0 = GetControlPoint(nControlPointIndex - 1).position;
		Vector3 p1 = GetControlPoint(nControlPointIndex).position;
		Vector3 p2 = GetControlPoint(nControlPointIndex + 1).position;
		Vector3 p3 = GetControlPoint(nControlPointIndex + 2).position;
		Vector3 a = 2F * p0 - 5F * p1 + 4F * p2 - p3;
		Vector3 b = 3F * p1 - p0 - 3F * p2 + p3;

		PathPoint pathPoint = new PathPoint();
		pathPoint.v3Position = 0.5F * (2F * p1 + (p2 - p0) * t + a * (t * t) + b * (t * t * t)) - v3Origin;
		pathPoint.v3Tangent = (p2 - p0 + 2F * t * a + 3F * t * t * b).normalized;
		Quaternion rotation = Quaternion.Slerp(GetControlPoint(nControlPointIndex).rotation, GetControlPoint(nControlPointIndex + 1).rotation, MathUtils.Hermite(0F, 1F, t));
		pathPoint.v3Left = Vector3.Cross(pathPoint.v3Tangent, rotation * Vector3.up).normalized;
		pathPoint.v3Normal = Vector3.Cross(pathPoint.v3Left, pathPoint.v3Tangent);
		return pathPoint;
	}
	#endregion
}
