using UnityEngine;

/// <summary>
/// Smooths moves between physics steps: the ratio of this frame's time past the last fixed step.
/// </summary>
public class FF_InterpolateMove
{
	public static float s_fRatioTime = 1.0f;

	public static void ComputeRatioTime()
	{
		s_fRatioTime = Mathf.Clamp01((Time.time - Time.fixedTime) / Time.fixedDeltaTime);
	}
}
