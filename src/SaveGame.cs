/*
 * Holds the player's saved progress and settings and converts them to and from JSON text.
 * CreateNew starts a save with default record tables; ToJson and FromJson go through
 * System.Text.Json.
 */
using System.Text.Json;

/// <summary>
/// What the player keeps between runs: one JSON file, written when a setting changes.
/// </summary>
public class SaveGame
{
	public string sPlayerName = "Player";
	public bool bPlayerNameValidated;
	public float fBgmVolume = 1f;
	public float fSfxVolume = 1f;
	public int[] nUnlockedCars = new int[] { 0 };
	public int[] nBrakeLightsIds = new int[0];
	public int[] nStickerIds = new int[0];
	public bool[] bCarUpgrades = new bool[4];
	public bool bFlightUpDownInversed;
	public bool bStraightHorizon;
	public int nStarCount;
	public int nTotalPoints;
	public int nConflict;
	public int nDifficulty;
	public bool bFreemium = true;
	public ScoreData scoreData;

	/// <summary>
	/// IncludeFields is needed because every member here is a public field, and System.Text.Json
	/// skips fields by default.
	/// </summary>
	private static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { IncludeFields = true };

	public static SaveGame CreateNew(GameConfig config)
	{
		SaveGame save = new SaveGame();
		// CreateDefault fills all 30 tables (10 tracks by 3 difficulties) with five default rows
		// each.
		save.scoreData = ScoreData.CreateDefault(config.m_sScoreNameArray);
		return save;
	}

	public static SaveGame FromJson(string sJson)
	{
		return JsonSerializer.Deserialize<SaveGame>(sJson, s_options);
	}

	public string ToJson()
	{
		return JsonSerializer.Serialize(this, s_options);
	}
}
