/// <summary>
/// Enemy types KAMIKAZE 0, SHOOTER 1 and BOSS 2; the factory casts them to int for presets.
/// </summary>
public enum FF_EnemyType
{
	KAMIKAZE = 0,
	SHOOTER,
	BOSS
}
