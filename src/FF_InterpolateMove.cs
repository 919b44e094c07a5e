/// <summary>
/// Smoothing of moves between physics steps (USE_NO_JERKS builds); nothing in this build reads a ratio, so there is none to compute.
/// </summary>
public class FF_InterpolateMove
{
	public static void ComputeRatioTime()
	{
	}
}
