/// <summary>
/// Record tables: entries[track + difficulty * TRACK_COUNT][row], best first.
/// </summary>
public class ScoreData
{
	public const int MAX_ENTRIES = 5;
	public const int TRACK_COUNT = 10;
	public const int DIFFICULTY_COUNT = 3;

	public ScoreEntry[][] entries;

	/// <summary>
	/// Every table filled with computer entries named from sNames, scores falling by 10,000 a row from 50,000.
	/// </summary>
	public static ScoreData CreateDefault(string[] sNames)
	{
		ScoreData data = new ScoreData();
		data.entries = new ScoreEntry[TRACK_COUNT * DIFFICULTY_COUNT][];
		for (int i = 0; i < data.entries.Length; ++i)
		{
			data.entries[i] = new ScoreEntry[MAX_ENTRIES];
			for (int nRow = 0; nRow < MAX_ENTRIES; ++nRow)
			{
				ScoreEntry entry = new ScoreEntry();
				entry.sName = sNames[nRow % sNames.Length];
				entry.nScore = (MAX_ENTRIES - nRow) * 10000;
				data.entries[i][nRow] = entry;
			}
		}
		return data;
	}
}
