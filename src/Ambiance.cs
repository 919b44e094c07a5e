/// <summary>
/// An ambiance enum with a single value, MENU, equal to 0.
/// </summary>
public enum Ambiance
{
	MENU
}
