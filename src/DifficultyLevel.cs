/// <summary>
/// Difficulty values with explicit numbers: EASY 0, NORMAL 1 and HARD 2.
/// </summary>
public enum DifficultyLevel
{
	EASY = 0,
	NORMAL = 1,
	HARD = 2
}
