/*
 * Holds the game's shared state on one object: static build flags, the current race selection,
 * network bookkeeping, and the save game kept as JSON in savegame.json under the persistent data
 * path. Awake adds a looping music source, a sound-effect source and the cheat-code component,
 * then fills the other-player slots. InitSaveData loads or creates the save, and every setter
 * writes the whole file back, so player and sound getters need it to have run first. Music volume
 * is the saved volume times a ratio that SetVolumeRatio sets or fades.
 */
using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Build flags, the player's save game, sound, pause and the current race selection.
/// </summary>
public class GameContext : MonoBehaviour
{
	#region Build flags

	public static bool NO_SFX = false;
	public static bool NO_MUSIC = false;
	public static bool NO_CONFIG = false;
	public static bool MOBILE_VERSION = false;
	public static bool MASTER_VERSION = true;
	public static bool IPHONE4_PLATFORM = false;
	public static bool ANDROID_VERSION = false;
	public static bool IPHONE_PLATFORM = false;
	public static bool IPHONE_VERSION = false;
	public static bool IPAD3_PLATFORM = false;
	public static bool USE_NO_JERKS = false;
	public static bool SHOW_FPS = false;
	public static bool NET_USE_MULTIPLAYERS = true;
	public static bool LIMITED_VERSION = false;
	public static bool FREEMIUM_VERSION = true;
	public static bool LOW_PLATFORM = false;
	public static bool USE_NO_WALL_COLLIDERS = false;
	public static string VERSION = "1.0";
	public static string IPHONE_APPID = "0";
	public static string IPAD_APPID = "0";
	/// <summary>
	/// This is one lane's width; the obstacle factory passes half of it to each RoadObstacle.
	/// </summary>
	public static float LANE_WIDTH = 3.5f;
	public static string NetDebugLog = string.Empty;

	/// <summary>
	/// Pause is read from the time scale, so ScaleTime(0) also counts as paused.
	/// </summary>
	public static bool isPaused { get { return Time.timeScale == 0f; } }

	public const string SAVE_FILE = "savegame.json";

	#endregion

	#region Selection

	public int selectedConflict;
	public int selectedRace;
	public int selectedCar;
	public RaceMode raceMode;
	public DifficultyLevel m_difficulty;
	public bool m_bIsGamePausedByOther;
	public bool m_bGetToCorrectRaceMenu;
	public bool m_bShowRatePopup;
	public bool m_bUnlockCheat;
	public bool m_bIsFirstStartMenu = true;
	public bool bShowMph = false;

	#endregion

	#region Network

	public int nNetPlayerId;
	public int nOtherCount = 1;
	public OtherPlayer[] others;
	public EndScoreData otherScoreData;
	public NetRcpMsg netRcpMsg;
	public GameObject NetworkPrefabInstance;

	#endregion

	public CheatCodes m_cheatCodes;

	private SaveGame m_saveGame;
	private AudioSource m_musicSource;
	private AudioSource m_sfxSource;
	private float m_fVolumeRatio = 1f;

	#region Unity functions

	void Awake()
	{
		// Music and effects get separate sources, so playing an effect does not cut the music.
		m_musicSource = gameObject.AddComponent<AudioSource>();
		m_musicSource.loop = true;
		m_sfxSource = gameObject.AddComponent<AudioSource>();
		m_cheatCodes = gameObject.AddComponent<CheatCodes>();

		// Sizes others to nOtherCount, which defaults to 1, with fresh OtherPlayer entries.
		DestroyConcurrentData();
	}

	#endregion

	#region Save game

	public void InitSaveData()
	{
		// Later calls return at once, so a save already loaded or reset is kept.
		if (m_saveGame != null)
			return;

		string sPath = GetSavePath();
		// An existing file is parsed, otherwise a new save is built from the config; either way it
		// is written back, so the file exists after the first call.
		m_saveGame = File.Exists(sPath) ? SaveGame.FromJson(File.ReadAllText(sPath)) : SaveGame.CreateNew(GameSingleton.Instance.config);
		Save();
	}

	public bool IsSaveDataLoaded()
	{
		return m_saveGame != null;
	}

	public SaveGame GetSaveGame()
	{
		return m_saveGame;
	}

	public void Reinitialize()
	{
		// Replaces the save with a new one, overwrites the file and reapplies the new music
		// volume.
		m_saveGame = SaveGame.CreateNew(GameSingleton.Instance.config);
		Save();
		UpdateMusicVolume();
	}

	private void Save()
	{
		File.WriteAllText(GetSavePath(), m_saveGame.ToJson());
	}

	private static string GetSavePath()
	{
		return Path.Combine(Application.persistentDataPath, SAVE_FILE);
	}

	#endregion

	#region Player

	public string GetPlayerName()
	{
		// This and the accessors below read m_saveGame directly and need InitSaveData to have run.
		return m_saveGame.sPlayerName;
	}

	public void SetPlayerName(string sName)
	{
		m_saveGame.sPlayerName = sName;
		Save();
	}

	public void ValidatePlayerName()
	{
		m_saveGame.bPlayerNameValidated = true;
		Save();
	}

	public bool IsPlayerNameValidated()
	{
		return m_saveGame.bPlayerNameValidated;
	}

	public int GetPlayerStarCount()
	{
		return m_saveGame.nStarCount;
	}

	public int GetPlayerTotalPoints()
	{
		return m_saveGame.nTotalPoints;
	}

	public bool IsCarUnlocked(int nCar)
	{
		// The unlock cheat opens every car; otherwise the car number must be in the saved list.
		return m_bUnlockCheat || System.Array.IndexOf(m_saveGame.nUnlockedCars, nCar) >= 0;
	}

	public int GetCurrentCarBrakeLightsId()
	{
		// A car past the end of the saved array reads as id 0: car 3 with a two-entry array gets
		// 0.
		return selectedCar < m_saveGame.nBrakeLightsIds.Length ? m_saveGame.nBrakeLightsIds[selectedCar] : 0;
	}

	public int GetCurrentCarStickerId()
	{
		return selectedCar < m_saveGame.nStickerIds.Length ? m_saveGame.nStickerIds[selectedCar] : 0;
	}

	public bool IsCurrentCarUpgraded(int nUpgrade)
	{
		// There is no bounds check here, so nUpgrade must be a valid index into bCarUpgrades.
		return m_saveGame.bCarUpgrades[nUpgrade];
	}

	public void SetCurrentCarBrakeLightsId(int nId)
	{
		// Grows the array to fit the selected car: length 2 with car 4 becomes length 5, and the
		// new entries are 0.
		if (selectedCar >= m_saveGame.nBrakeLightsIds.Length)
			System.Array.Resize(ref m_saveGame.nBrakeLightsIds, selectedCar + 1);
		m_saveGame.nBrakeLightsIds[selectedCar] = nId;
		Save();
	}

	public void ToggleStraightHorizon()
	{
		m_saveGame.bStraightHorizon = !m_saveGame.bStraightHorizon;
		Save();
	}

	public bool IsStraightHorizon()
	{
		return m_saveGame.bStraightHorizon;
	}

	public void ToggleFlightUpDownInversed()
	{
		m_saveGame.bFlightUpDownInversed = !m_saveGame.bFlightUpDownInversed;
		Save();
	}

	public bool IsFlightUpDownInversed()
	{
		return m_saveGame.bFlightUpDownInversed;
	}

	public void UpdateConflictDif(int nConflict, int nDifficulty)
	{
		m_saveGame.nConflict = nConflict;
		m_saveGame.nDifficulty = nDifficulty;
		Save();
	}

	/// <summary>
	/// The purchase is kept in the save, which is read here if a scene asks before the boot has loaded it.
	/// </summary>
	public static bool IsFreemiumVersion()
	{
		GameContext ctx = GameSingleton.Instance.context;
		// InitSaveData returns at once when a save exists, so after the first call this only reads
		// the flag.
		ctx.InitSaveData();
		// Both the build flag and the saved flag must be true.
		return FREEMIUM_VERSION && ctx.m_saveGame.bFreemium;
	}

	public static void SetFreemiumVersion(bool bFreemium)
	{
		GameContext ctx = GameSingleton.Instance.context;
		ctx.InitSaveData();
		ctx.m_saveGame.bFreemium = bFreemium;
		ctx.Save();
	}

	public static string GetConflictName(int nConflict)
	{
		// The key is str_conflict plus the number, so conflict 2 reads str_conflict2.
		return lwLangManager.GetInstance().GetString("str_conflict" + nConflict);
	}

	/// <summary>
	/// Score text with thousands grouped: 1234567 gives "1,234,567".
	/// </summary>
	public static string ValToScore(int nValue)
	{
		// Negative values keep their sign: -1234 gives "-1,234".
		return nValue.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
	}

	#endregion

	#region Sound

	public float GetBgmVolume()
	{
		return m_saveGame.fBgmVolume;
	}

	public float GetSfxVolume()
	{
		return m_saveGame.fSfxVolume;
	}

	public void SetMusicVolume(float fVolume)
	{
		m_saveGame.fBgmVolume = fVolume;
		Save();
		// The music volume applies at once to what is playing, while the sfx volume is read only
		// when the next effect starts.
		UpdateMusicVolume();
	}

	public void SetSfxVolume(float fVolume)
	{
		m_saveGame.fSfxVolume = fVolume;
		Save();
	}

	public void PlayAmbiance(AudioClip clip)
	{
		// Changing the clip and calling Play restarts the music from its beginning at the current
		// volume.
		m_musicSource.clip = clip;
		UpdateMusicVolume();
		m_musicSource.Play();
	}

	public void PlaySFX(SFX sfx)
	{
		AudioClip clip = GetSFXClip(sfx);
		// Does nothing when the sound box, the save or a child named after the SFX is missing.
		if (clip == null)
			return;
		// The shared sfx source means a new PlaySFX stops the effect already playing;
		// PlayOneShotSFX overlaps instead.
		m_sfxSource.clip = clip;
		m_sfxSource.volume = m_saveGame.fSfxVolume;
		m_sfxSource.Play();
	}

	public void PlayOneShotSFX(SFX sfx)
	{
		AudioClip clip = GetSFXClip(sfx);
		if (clip != null)
			m_sfxSource.PlayOneShot(clip, m_saveGame.fSfxVolume);
	}

	/// <summary>
	/// Scales the music volume; with a duration the ratio moves there over that many real seconds.
	/// </summary>
	public void SetVolumeRatio(float fRatio, float fDuration = 0f)
	{
		// A running fade is stopped first so only the newest request moves the ratio.
		StopCoroutine("FadeVolumeRatio");
		if (fDuration <= 0f)
		{
			m_fVolumeRatio = fRatio;
			UpdateMusicVolume();
		}
		else
		{
			// Both values travel in one array, because a coroutine started by name takes a single
			// argument.
			StartCoroutine("FadeVolumeRatio", new float[] { fRatio, fDuration });
		}
	}

	private IEnumerator FadeVolumeRatio(float[] args)
	{
		float fStartRatio = m_fVolumeRatio;
		// Real time is used, so the fade keeps its length whatever the time scale.
		float fStartTime = Time.realtimeSinceStartup;
		float fRatio = 0f;
		while (fRatio < 1f)
		{
			// It yields first: fading from 1 to 0 over 2 s gives a ratio of 0.75 after 0.5 s.
			yield return null;
			fRatio = Mathf.Clamp01((Time.realtimeSinceStartup - fStartTime) / args[1]);
			m_fVolumeRatio = Mathf.Lerp(fStartRatio, args[0], fRatio);
			UpdateMusicVolume();
		}
	}

	private void UpdateMusicVolume()
	{
		// Before a save is loaded the volume stays as it is; the ratio is kept and applied later.
		if (m_saveGame != null)
			m_musicSource.volume = m_saveGame.fBgmVolume * m_fVolumeRatio;
	}

	private AudioClip GetSFXClip(SFX sfx)
	{
		GameObject soundBox = AssetHolder.get().GetSoundBox();
		if (soundBox == null || m_saveGame == null)
			return null;
		// Sound effects are children of the sound box, named exactly like their SFX value.
		Transform t = soundBox.transform.Find(sfx.ToString());
		return t != null ? t.GetComponent<AudioSource>().clip : null;
	}

	#endregion

	#region Time and levels

	public void TogglePause(bool bPause)
	{
		// Unpausing always returns to 1, which drops any earlier ScaleTime value.
		Time.timeScale = bPause ? 0f : 1f;
	}

	public void ScaleTime(float fScale)
	{
		Time.timeScale = fScale;
	}

	public void Application_LoadLevel(string sLevel)
	{
		Application.LoadLevel(sLevel);
	}

	#endregion

	#region Network objects

	public void DestroyConcurrentData()
	{
		// Previous OtherPlayer objects and the other player's score are dropped and rebuilt from
		// scratch.
		others = new OtherPlayer[nOtherCount];
		for (int i = 0; i < nOtherCount; ++i)
		{
			others[i] = new OtherPlayer();
		}
		otherScoreData = null;
	}

	public void DestroyNetworkObject()
	{
		// Disconnects first, then clears the instance, message holder and player id, even when no
		// instance was made.
		Network.Disconnect();
		if (NetworkPrefabInstance != null)
		{
			Destroy(NetworkPrefabInstance);
		}
		NetworkPrefabInstance = null;
		netRcpMsg = null;
		nNetPlayerId = 0;
	}

	#endregion
}
