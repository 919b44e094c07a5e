/// <summary>
/// Seven values numbered 0 to 6; the last, __MAX__, equals the count of the six before it.
/// </summary>
public enum BumperElements
{
	FIRE,
	FORGET,
	AND,
	TITLE_ON,
	SUB_OFF,
	SUB_ON,
	__MAX__
}
