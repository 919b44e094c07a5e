using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestUtil;

// Boot, logos, intro video, leaderboards, goal texts, assets; the save game and sound of the context.
public class BootTests
{
	[Fact]
	public void BootInMenuModeLoadsEverythingPlaysMusicAndKeepsOneLoadingScreen()
	{
		EngineHost.Reset();
		Boot(SceneMode.Menu);
		GameSingleton singleton = GameSingleton.Instance;
		Assert.NotNull(singleton.assetHolder);
		Assert.NotNull(singleton.config);
		Assert.Equal(300, Shader.globalMaximumLOD);
		Assert.True(Ctx.IsSaveDataLoaded());
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, GameContext.SAVE_FILE)));
		Assert.Equal("MenuMusic", Music.clip.name);
		Assert.True(Music.isPlaying);

		// The registered scene builds a fresh EntryPoint in Logo mode, so the single Loading
		// object afterwards shows that booting again in the new level does not add a second
		// loading screen.
		EngineHost.RegisterScene("Other", () => new GameObject("EntryPoint").AddComponent<EntryPoint>().sceneMode = SceneMode.Logo);
		Application.LoadLevel("Other");
		// 1 s at 1/30 s is ceil(30 - 1e-4) = 30 frames; the pending level is loaded at the end of
		// the first of them.
		EngineHost.Run(1f);
		Assert.Equal("Other", Application.loadedLevelName);
		Assert.Single(Object.FindObjectsOfType(typeof(Loading)));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BootInLogoModePlaysNoMusicAndLaunchesThePartnerScene()
	{
		EngineHost.Reset();
		EntryPoint entry = Boot(SceneMode.Logo);
		Assert.True(Ctx.IsSaveDataLoaded());
		Assert.Null(Music.clip);
		entry.LaunchLogosPartnerScene();
		EngineHost.Frame();
		Assert.Equal("LogosPartner", Application.loadedLevelName);
	}

	[Theory]
	[InlineData(5, 400, false)]
	[InlineData(0, 200, true)]
	public void ShaderLodAndLowPlatformFollowTheQualityLevel(int nQuality, int nLod, bool bLow)
	{
		EngineHost.Reset();
		QualitySettings.SetQualityLevel(nQuality);
		// The quality level is set before GameSingleton.Instance is reached, and the shader LOD
		// and LOW_PLATFORM are checked only after that access.
		Assert.NotNull(GameSingleton.Instance);
		Assert.Equal(nLod, Shader.globalMaximumLOD);
		Assert.Equal(bLow, GameContext.LOW_PLATFORM);
		// LOW_PLATFORM is static and survives EngineHost.Reset, so it is cleared here to keep
		// later tests off the low-platform path.
		GameContext.LOW_PLATFORM = false;
	}

	[Fact]
	public void LogosShowThreeSecondsEachClickSkipsThenTheTrailerScene()
	{
		EngineHost.Reset();
		// An empty build lets the level switch set loadedLevelName without the missing-scene
		// warning.
		EngineHost.RegisterScene("VideoPCTrailer", () => { });
		Transform scene = LoadScene("LogoScene");
		Renderer logo0 = scene.Find("Logos/Logo0").renderer, logo1 = scene.Find("Logos/Logo1").renderer;
		// After logo0 appears, 2.5 s (75 frames) still shows it alone, and 0.6 s more (18 frames)
		// passes the three-second mark, so logo1 takes over.
		EngineHost.RunUntil(() => logo0.enabled, 1f);
		Assert.False(logo1.enabled);
		EngineHost.Run(2.5f);
		Assert.True(logo0.enabled && !logo1.enabled);
		EngineHost.Run(0.6f);
		Assert.True(!logo0.enabled && logo1.enabled);
		MouseClick();
		// The click skips the rest of the logos; 0.1 s is 3 frames, enough for the queued level
		// load to run.
		EngineHost.Run(0.1f);
		Assert.Equal("VideoPCTrailer", Application.loadedLevelName);
	}

	[Fact]
	public void PartnerLogoSceneIsSkippedOffPartnerBuilds()
	{
		EngineHost.Reset();
		EngineHost.RegisterScene("VideoPCTrailer", () => { });
		// The callback marks the Logos component as a partner logo before any frame runs, so the
		// first frame already moves on.
		LoadScene("LogoScene", s => s.Find("Logos").GetComponent<Logos>().m_bIsPartnerLogo = true);
		EngineHost.Frame();
		Assert.Equal("VideoPCTrailer", Application.loadedLevelName);
	}

	[Fact]
	public void IntroVideoPlaysAClickStopsItThenLogos()
	{
		EngineHost.Reset();
		EngineHost.RegisterScene("Logos", () => { });
		Transform scene = LoadScene("VideoScene");
		VideoPlayer player = scene.Find("Video").GetComponent<VideoPlayer>();
		EngineHost.Run(1f);
		Assert.True(player.IsPlayingVideo() && player.m_sound.isPlaying);
		MouseClick();
		// Checked with no frame in between: the click stops video and sound at once, while the
		// level change waits for the next frame.
		Assert.False(player.IsPlayingVideo() || player.m_sound.isPlaying);
		EngineHost.Frame();
		Assert.Equal("Logos", Application.loadedLevelName);
	}

	[Fact]
	public void TrailerVideoEndsOnTheMenu()
	{
		EngineHost.Reset();
		EngineHost.RegisterScene("menu", () => { });
		Transform scene = LoadScene("VideoScene");
		scene.Find("EntryPoint").GetComponent<EntryPoint>().sceneMode = SceneMode.Trailer;
		// After 9 s (270 frames) no level has loaded yet, and the menu must then follow within 2 s
		// more, so the trailer ends between 9 s and 11 s.
		EngineHost.Run(9f);
		Assert.Equal("", Application.loadedLevelName);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "menu", 2f));
	}

	[Fact]
	public void LeaderBoardIdsAndGameCenter()
	{
		EngineHost.Reset();
		lwLeaderBoard.ShownLeaderBoards.Clear();
		Assert.Equal("grp.FireForget.01", GameSingleton.GetLeaderBoardID(0, 0));
		GameSingleton.ShowLeaderBoardID(2, 1);
		// Indices (0, 0) give 01 and (2, 1) give 13 with the grp. prefix; with MASTER_VERSION off
		// the prefix goes and (2, 1) gives 03.
		Assert.Equal(new[] { "grp.FireForget.13" }, lwLeaderBoard.ShownLeaderBoards);
		GameContext.MASTER_VERSION = false;
		Assert.Equal("FireForget.03", GameSingleton.GetLeaderBoardID(2, 1));
		// MASTER_VERSION is static, so it is set back for the tests that follow.
		GameContext.MASTER_VERSION = true;
	}

	[Theory]
	[InlineData(RaceGoal.Ranking, 3f, "Finish in position 3 or better")]
	[InlineData(RaceGoal.RaceTime, 83.456f, "Finish in under 01:23.45")]
	[InlineData(RaceGoal.MaxCrashCount, 2f, "Crash no more than 2 times")]
	[InlineData(RaceGoal.TotalDriftCash, 500f, "Earn 500 drift cash")]
	[InlineData(RaceGoal.TotalJumpCash, 400f, "Earn 400 jump cash")]
	[InlineData(RaceGoal.TotalTruckCount, 4f, "Hit 4 trucks")]
	[InlineData(RaceGoal.TotalSmokeCash, 300f, "Earn 300 smoke cash")]
	[InlineData(RaceGoal.TotalStickCash, 200f, "Earn 200 stick cash")]
	[InlineData(RaceGoal.TotalDodgeCash, 100f, "Earn 100 dodge cash")]
	[InlineData(RaceGoal.SingleDriftCash, 50f, "Earn 50 cash in a single drift")]
	[InlineData(RaceGoal.SingleJumpCash, 60f, "Earn 60 cash in a single jump")]
	[InlineData(RaceGoal.TotalCash, 9000f, "Earn 9000 cash in total")]
	[InlineData(RaceGoal.PoliceWithoutCrash, 5f, "Pass 5 police cars without crashing")]
	public void GoalTexts(RaceGoal goal, float fValue, string sText)
	{
		EngineHost.Reset();
		Assert.Equal(sText, new Goal { goal = goal, value = fValue }.GetDescription());
	}

	[Fact]
	public void AssetLookupsAndOutOfRangePresetGivesPresetZero()
	{
		EngineHost.Reset();
		AssetHolder ah = AssetHolder.get();
		Assert.Equal("MenuMusic", ah.GetAmbianceSound((int)Ambiance.MENU).name);
		Assert.Null(ah.GetAmbianceSound(5));
		Assert.NotNull(ah.GetSoundBox());
		Assert.Equal(3, ah.GetTrackCount());
		Assert.Equal("RaceConfigRun/2", ah.GetFreeRunConfig(2).name);
		Assert.NotNull(ah.GetCupConfig(0));

		Assert.NotNull(ah.GetEnemyPreset(0));
		// An index equal to the array length gives the same object as index 0, while -1 gives
		// null.
		Assert.Same(ah.GetEnemyPreset(0), ah.GetEnemyPreset(ah.m_enemyPresetPrefabArray.Length));
		Assert.Null(ah.GetEnemyPreset(-1));
		// Unset preset arrays are empty: nothing is found.
		Assert.True(ah.GetObstaclePreset(0) == null && ah.GetTrackPreset(0) == null);
	}

	[Fact]
	public void NewPlayerSaveSurvivesARestartOfTheContext()
	{
		EngineHost.Reset();
		Boot();
		Assert.False(Ctx.IsPlayerNameValidated());
		Assert.True(Ctx.IsCarUnlocked(0) && !Ctx.IsCarUnlocked(1));
		ScoreData scores = Ctx.GetSaveGame().scoreData;
		Assert.Equal(30, scores.entries.Length);
		// Each of the 30 score tables starts with MAX_ENTRIES non-player entries that have a score
		// above zero.
		Assert.All(scores.entries, t => Assert.Equal(ScoreData.MAX_ENTRIES, t.Count(e => !e.bIsPlayerScore && e.nScore > 0)));

		Ctx.SetPlayerName("Zed");
		Ctx.ValidatePlayerName();
		Ctx.SetMusicVolume(0.25f);
		Ctx.ToggleFlightUpDownInversed();
		Ctx.selectedCar = 2;
		Ctx.SetCurrentCarBrakeLightsId(4);

		// A destroy with no delay is queued until the end of the next frame, so the frame is run
		// before booting again, which rebuilds the context from the saved file.
		Object.Destroy(GameSingleton.Instance.gameObject);
		EngineHost.Frame();
		Boot();
		Assert.Equal("Zed", Ctx.GetPlayerName());
		Assert.True(Ctx.IsPlayerNameValidated() && Ctx.IsFlightUpDownInversed() && !Ctx.IsStraightHorizon());
		Assert.Equal(0.25f, Ctx.GetBgmVolume());
		Assert.Equal(0.25f, Music.volume);
		// The brake-light id follows the selected car: it reads 0 until car 2 is selected again,
		// then the 4 saved for it.
		Assert.Equal(0, Ctx.GetCurrentCarBrakeLightsId());
		Ctx.selectedCar = 2;
		Assert.Equal(4, Ctx.GetCurrentCarBrakeLightsId());
	}

	[Fact]
	public void SoundEffectsVolumeFadeInPauseAndUnlockCheat()
	{
		EngineHost.Reset();
		Boot();
		// The second AudioSource on the context is the one the sound effects play on.
		AudioSource sfx = Ctx.GetComponents<AudioSource>()[1];
		Ctx.SetSfxVolume(0.5f);
		Ctx.PlaySFX(SFX.Validate);
		Assert.Equal("Validate", sfx.clip.name);
		Assert.Equal(0.5f, sfx.volume);
		Ctx.PlayOneShotSFX(SFX.Back);
		Assert.Equal("PlayOneShot Back", sfx.log.Last());

		Ctx.SetVolumeRatio(0.5f, 0f);
		Assert.Equal(0.5f, Music.volume);
		// The fade runs on real time, so also in pause.
		Ctx.TogglePause(true);
		Ctx.SetVolumeRatio(1f, 1f);
		// With the ratio moving from 0.5 to 1, 15 frames (0.5 s) leave the volume partway, and 18
		// more (1.1 s in all) must bring it to 1.
		EngineHost.Run(0.5f);
		Assert.InRange(Music.volume, 0.6f, 0.9f);
		EngineHost.Run(0.6f);
		Assert.Equal(1f, Music.volume);

		Ctx.m_bUnlockCheat = true;
		// The save made after EngineHost.Reset unlocks only car 0, so car 3 counts as unlocked
		// only because of the cheat flag.
		Assert.True(Ctx.IsCarUnlocked(3));
	}
}
