using System.Collections.Generic;
using UnityEngine;

public static class PathService
{
	public static int ComputeIndexInDirection(int nIndex, PathDirection direction, int nCount)
	{
		switch (direction)
		{
			case PathDirection.Forwards:
				return nIndex + nCount;
			case PathDirection.Backwards:
				return nIndex - nCount;
		}
		return nIndex;
	}

	/// <summary>
	/// The local path index of a place along the bubble (0 its start, 1 its end): its path points run from one
	/// before its start to one past its end.
	/// </summary>
	public static float ComputeBubblePathIndex(TrafficBubble bubble, float fSegmentPos)
	{
		return Mathf.Lerp(1F, bubble.pathPoints.Count - 2, fSegmentPos);
	}

	/// <summary>
	/// The path point between two of the points at a fractional index.
	/// </summary>
	public static PathPoint Interpolate(IList<PathPoint> points, float fIndex)
	{
		int nIndex = Mathf.Clamp((int)fIndex, 0, points.Count - 2);
		PathPoint start = points[nIndex];
		PathPoint end = points[nIndex + 1];
		float fFactor = fIndex - nIndex;
		PathPoint point = new PathPoint();
		point.v3Position = Vector3.Lerp(start.v3Position, end.v3Position, fFactor);
		point.v3Tangent = Vector3.Lerp(start.v3Tangent, end.v3Tangent, fFactor);
		point.v3Normal = Vector3.Lerp(start.v3Normal, end.v3Normal, fFactor);
		point.v3Left = Vector3.Lerp(start.v3Left, end.v3Left, fFactor);
		return point;
	}

	/// <summary>
	/// World position and rotation on a bubble at a local path index, a lane offset (in lanes) and a height.
	/// </summary>
	public static Vector3 ComputeRoadPosition(TrafficBubble bubble, float fBubblePathIndex, float fRoadPos, float fHeightPos, out Quaternion rotation)
	{
		PathPoint point = Interpolate(bubble.pathPoints, fBubblePathIndex);
		rotation = Quaternion.LookRotation(point.v3Tangent, point.v3Normal);
		return bubble.v3Position + point.v3Position - point.v3Left * (fRoadPos * GameContext.LANE_WIDTH) + point.v3Normal * fHeightPos;
	}
}
