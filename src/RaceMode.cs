/// <summary>
/// With Multi, GameState sends finish messages over the network; with FreeRun, it ranks locally.
/// </summary>
public enum RaceMode
{
	FreeRun,
	Multi
}
