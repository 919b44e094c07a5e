/// <summary>
/// Kinds of goal a race can set, from ranking and time to cash totals.
/// </summary>
public enum RaceGoal
{
	Ranking,
	RaceTime,
	MaxCrashCount,
	TotalDriftCash,
	TotalJumpCash,
	TotalTruckCount,
	TotalSmokeCash,
	TotalStickCash,
	TotalDodgeCash,
	SingleDriftCash,
	SingleJumpCash,
	TotalCash,
	PoliceWithoutCrash
}
