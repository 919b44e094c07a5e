/// <summary>
/// Five environment values, Beach to Mountain, numbered 0 to 4.
/// </summary>
public enum Environment
{
	Beach,
	City,
	Country,
	Desert,
	Mountain
}
