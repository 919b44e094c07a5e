/// <summary>
/// Four bar modes; BottomBar uses each value as an index into its bar array.
/// </summary>
public enum BarMode
{
	Lang,
	BrakeLights,
	Sticker,
	Upgrade
}
