using UnityEngine;

/// <summary>
/// A place in the traffic: a bubble, a path index in it and a lane, with what occupies it.
/// </summary>
public class TrafficInstance
{
	[System.Flags]
	public enum StateFlag
	{
		None = 0,
		Usable = 1,
		InsideWindow = 2
	}

	public StateFlag state = StateFlag.None;
	public int nInitialLaneIndex;
	public float fLaneIndex;
	public float m_fInitLaneIndex;
	public float fBubblePathIndex;
	public TrafficBubble bubble;
	public GameObject visual;
	public TrafficVehicleBase vehicle;

	public bool HasFlag(StateFlag flag)
	{
		return (state & flag) == flag;
	}

	public void SetFlag(StateFlag flag, bool bValue)
	{
		if (bValue)
			state |= flag;
		else
			state &= ~flag;
	}
}
