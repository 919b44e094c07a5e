/// <summary>
/// Data held by a race button of the world map's race bar: the race it starts.
/// </summary>
public class RaceButtonData
{
	public int m_nGlobalRaceIndex;
}
