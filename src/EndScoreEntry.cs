/// <summary>
/// One line of the end of conflict score: the measured value and the points it gives.
/// </summary>
public class EndScoreEntry
{
	public float fValue;
	public int nScore;
}
