using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One piece of road (4 control points) around the player, with its path points and traffic slots.
/// </summary>
public class TrafficBubble
{
	public int nGlobalBubbleIndex;
	public int nAvailableLaneCount;
	public int nBonusTruckLaneIndex = -1;
	public bool bIsTunnel;
	public bool bIsBubbleBeforeRaceEnd;
	/// <summary>
	/// World position the path points are relative to.
	/// </summary>
	public Vector3 v3Position;
	public IList<PathPoint> pathPoints;
	public TrafficInstance[][] trafficInstanceArrays;

	public void Cleanup()
	{
		pathPoints = null;
		trafficInstanceArrays = null;
	}
}
