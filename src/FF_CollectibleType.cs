/// <summary>
/// Four collectible types; the factory casts each to int to pick its prefab.
/// </summary>
public enum FF_CollectibleType
{
	Collectible0,
	Collectible1,
	Collectible2,
	Collectible3
}
