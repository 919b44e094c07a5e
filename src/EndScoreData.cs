/// <summary>
/// End of conflict score: seven lines and their total.
/// </summary>
public class EndScoreData
{
	public const int ENTRY_COUNT = 7;

	public EndScoreEntry[] m_data;
	public int m_nTotalScore;

	public EndScoreData()
	{
		m_data = new EndScoreEntry[ENTRY_COUNT];
		for (int i = 0; i < ENTRY_COUNT; ++i)
		{
			m_data[i] = new EndScoreEntry();
		}
	}

	public void ComputeTotalScore()
	{
		m_nTotalScore = 0;
		foreach (EndScoreEntry entry in m_data)
		{
			m_nTotalScore += entry.nScore;
		}
	}
}
