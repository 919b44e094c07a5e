/// <summary>
/// Menu kinds, numbered from zero in the order declared, with Solo first.
/// </summary>
public enum MenuType
{
	Solo = 0,
	Play,
	World,
	Garage,
	Option,
	Record,
	MultiSolo
}
