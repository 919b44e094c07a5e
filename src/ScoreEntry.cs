/// <summary>
/// One row of a record table.
/// </summary>
public class ScoreEntry
{
	public string sName;
	public int nScore;
	public bool bIsPlayerScore;
}
