/// <summary>
/// Track identifiers; the only one is Track0, with value zero.
/// </summary>
public enum TrackID
{
	Track0
}
