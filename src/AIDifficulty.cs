/// <summary>
/// Three AI difficulty values, Easy, Normal and Hard, numbered 0 to 2.
/// </summary>
public enum AIDifficulty
{
	Easy,
	Normal,
	Hard
}
