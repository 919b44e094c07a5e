/// <summary>
/// Brake light ids: NORMAL is 0 and HEART is 1.
/// </summary>
public enum BrakeLightsId
{
	NORMAL,
	HEART
}
