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
	/// World position and rotation on a bubble at a local path index, a lane offset (in lanes) and a height.
	/// </summary>
	public static Vector3 ComputeRoadPosition(TrafficBubble bubble, float fBubblePathIndex, float fRoadPos, float fHeightPos, out Quaternion rotation)
	{
		int nIndex = Mathf.Clamp((int)fBubblePathIndex, 0, bubble.pathPoints.Count - 2);
		PathPoint start = bubble.pathPoints[nIndex];
		PathPoint end = bubble.pathPoints[nIndex + 1];
		float fFactor = fBubblePathIndex - nIndex;
		Vector3 v3Normal = Vector3.Lerp(start.v3Normal, end.v3Normal, fFactor);
		rotation = Quaternion.LookRotation(Vector3.Lerp(start.v3Tangent, end.v3Tangent, fFactor), v3Normal);
		return bubble.v3Position + Vector3.Lerp(start.v3Position, end.v3Position, fFactor)
			- Vector3.Lerp(start.v3Left, end.v3Left, fFactor) * (fRoadPos * GameContext.LANE_WIDTH) + v3Normal * fHeightPos;
	}
}
