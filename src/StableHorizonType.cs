/// <summary>
/// Modes for steadying the horizon, with NONE first at value zero.
/// </summary>
public enum StableHorizonType
{
	NONE,
	DIRECT,
	CONTINOUS,
	THRESHOLD
}
