/*
 * Builds a race through TestUtil's StartRace and Racing, then works its Hud as a player would: it
 * presses buttons, clicks and touches, and steps EngineHost frames. It checks pausing and
 * resuming, restarting, continuing to the next conflict, abort and controls popups, the end-menu
 * buttons, the difficulty menu, crash and wrong-way effects and distance texts. Each test starts
 * its own race. Static GameContext flags that a test changes are put back in a finally block, so
 * later tests see the defaults.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestUtil;

// The HUD of a race that GameState built.
public class HudTests : IDisposable
{
	/// <summary>
	/// Runs after every test, so an exception thrown by any script during the stepped frames fails
	/// the test even when all its asserts passed.
	/// </summary>
	public void Dispose() { Assert.Empty(EngineHost.Exceptions); }

	/// <summary>
	/// Every caller gets the hud of a freshly started race, so no pause or end state carries over
	/// from another test.
	/// </summary>
	static Hud RaceHud()
	{
		StartRace();
		return Racing().hud;
	}

	/// <summary>
	/// Presses the button, then steps one frame so the Hud's update reads the press. Callers pass
	/// "Flying" for the resume button that works while cheat codes are on.
	/// </summary>
	static void PressPause(string sButton = "Pause")
	{
		Input.PressButton(sButton);
		EngineHost.Frame();
	}

	[Fact]
	public void PauseByKeyAndTouchThenResumeRestoresTimeAndVolume()
	{
		Hud hud = RaceHud();
		// A time scale and a fixed step that differ from the defaults let the asserts after resume
		// prove that these exact values are restored, not reset to 1.
		Ctx.ScaleTime(0.5f);
		Time.fixedDeltaTime = 0.01f;
		float fVolume = Music.volume;
		PressPause();
		Assert.True(GameContext.isPaused && hud.PauseMenu.active);
		Assert.Equal(0f, Time.timeScale);
		// Pausing halves the music volume, e.g. a volume of 0.8 drops to 0.4, and resuming
		// restores 0.8.
		Assert.Equal(fVolume * 0.5f, Music.volume, 4);
		// With cheat codes on, only "Flying" resumes; off, "Pause" does.
		PressPause();
		Assert.True(GameContext.isPaused);
		PressPause("Flying");
		Assert.False(GameContext.isPaused);
		Ctx.m_cheatCodes.m_bIsEnabled = false;
		PressPause();
		Assert.True(GameContext.isPaused);
		PressPause();
		Assert.False(GameContext.isPaused || hud.PauseMenu.active);
		Assert.Equal(0.5f, Time.timeScale);
		Assert.Equal(0.01f, Time.fixedDeltaTime);
		Assert.Equal(fVolume, Music.volume, 4);

		// Touch pausing is read on the mobile build's touch buttons, on the upper 70% of the screen only.
		GameContext.MOBILE_VERSION = true;
		// MOBILE_VERSION is static, so the finally block resets it even when an assert fails.
		try
		{
			hud.iOSButtons.SetActiveRecursively(true);
			Input.SetTouches(new Touch(TouchPhase.Began, new Vector2(500, 100)));
			EngineHost.Frame();
			Assert.False(GameContext.isPaused);
			Input.SetTouches(new Touch(TouchPhase.Began, new Vector2(500, 600)));
			EngineHost.Frame();
			// Clears the touches so the Began touch is not read again on the frames that Click
			// steps.
			Input.SetTouches();
			Assert.True(GameContext.isPaused && hud.PauseMenu.active);
			Click(hud.ResumeButton, 0.1f);
			Assert.False(GameContext.isPaused || hud.PauseMenu.active);
			// Resuming by touch also restores the 0.5 time scale set earlier, not 1.
			Assert.Equal(0.5f, Time.timeScale);
		}
		finally
		{
			GameContext.MOBILE_VERSION = false;
		}
	}

	[Fact]
	public void RestartReloadsTheRaceWithOtherPlayersNotReady()
	{
		Hud hud = RaceHud();
		GameState gs = GameSingleton.Instance.gameState;
		// A ready flag and a score on another player show that restarting clears both.
		Ctx.others[0].bIsReady = true;
		Ctx.others[0].nScore = 12;
		PressPause();
		Click(hud.RestartButton, 1.2f);
		Assert.True(gs == null);
		Assert.False(Ctx.others[0].bIsReady);
		Assert.Equal(0, Ctx.others[0].nScore);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(GameContext.isPaused);
		// Built() returns the newly built race, which starts over in the Initialization phase.
		Assert.Equal(GameState.Phase.Initialization, Built().phase);
	}

	/// <summary>
	/// Conflict 3 on EASY moves on to 4 and the menu. Conflict 9 on EASY wraps to 0 on NORMAL and
	/// plays the final cutscene. Conflict 9 on HARD stays at 9 on HARD and also plays the cutscene.
	/// </summary>
	[Theory]
	[InlineData(3, DifficultyLevel.EASY, 4, DifficultyLevel.EASY, "Menu")]
	[InlineData(9, DifficultyLevel.EASY, 0, DifficultyLevel.NORMAL, "CutScene_Fin")]
	[InlineData(9, DifficultyLevel.HARD, 9, DifficultyLevel.HARD, "CutScene_Fin")]
	public void ContinueGoesToTheNextConflict(int nConflict, DifficultyLevel difficulty, int nNext, DifficultyLevel nextDifficulty, string sLevel)
	{
		GameState gs = StartRace(ctx => { ctx.selectedConflict = nConflict; ctx.m_difficulty = difficulty; });
		Finish(gs);
		Click(gs.hud.ContinueButtonEndMenu, 1.2f);
		Assert.Equal(nNext, Ctx.selectedConflict);
		Assert.Equal(nextDifficulty, Ctx.m_difficulty);
		// The selected race must be the track that the config maps to the next conflict.
		Assert.Equal(GameSingleton.Instance.config.conflictToTrackArray[nNext], Ctx.selectedRace);
		Assert.Equal(sLevel, Application.loadedLevelName);
	}

	[Fact]
	public void PauseMenuAbortAsksAndControlsWaitsForItsPopupThenNextHidesTheEndButtons()
	{
		Hud hud = RaceHud();
		GameState gs = GameSingleton.Instance.gameState;
		PressPause();
		Click(hud.AbortButton, 0.1f);
		Click(hud.m_BuyPopup.m_noButton, 0.1f);
		// No keeps the race paused and asks for no quit.
		Assert.True(!EngineHost.QuitRequested && GameContext.isPaused);
		Click(hud.AbortButton, 0.1f);
		Click(hud.m_BuyPopup.m_yesButton, 0.1f);
		Assert.True(EngineHost.QuitRequested);
		// The Pause key waits while the controls popup is open over the pause menu.
		Ctx.m_cheatCodes.m_bIsEnabled = false;
		Click(hud.ControlsButton, 0.1f);
		Assert.True(FF_ControlsPopup.IsPopupOpened());
		PressPause();
		Assert.True(GameContext.isPaused);
		Click(FF_ControlsPopup.GetInstance().m_okButton, 0.1f);
		Assert.False(FF_ControlsPopup.IsPopupOpened());
		PressPause();
		Assert.False(GameContext.isPaused);

		Finish(gs);

		// The Continue button's position is read before Next is clicked, so the Restart button can
		// be checked against its mirror.
		Vector3 v3Continue = hud.ContinueButtonEndMenu.transform.localPosition;
		Click(hud.NextButtonEndMenu, 0.1f);
		Assert.False(hud.ContinueButtonEndMenu.gameObject.active || hud.RestartButtonEndMenu.gameObject.active
			|| hud.QuitButtonEndMenu.gameObject.active || hud.SelectConflictButton.gameObject.active);
		// After Next, the Restart button sits at the negated Continue position, e.g. Continue at
		// (100, -50, 0) puts Restart at (-100, 50, 0).
		Assert.Equal(-v3Continue, hud.RestartButtonEndMenu.transform.localPosition);
	}

	[Fact]
	public void BackToWorldMapOrMenuLeavesTheRace()
	{
		GameState gs = StartRace();
		Finish(gs);
		Click(gs.hud.SelectConflictButton, 1.2f);
		Assert.Equal("Menu", Application.loadedLevelName);
		// This flag makes the menu open straight on the world map, as
		// MenuTests.BackFromAFreeRunOpensTheWorldMap checks.
		Assert.True(Ctx.m_bGetToCorrectRaceMenu);

		// A network race's end leaves without telling the other player and tears the network down.
		gs = NetRace(true);
		Finish(gs);
		Click(gs.hud.QuitButtonEndMenu, 1.2f);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.False(Ctx.m_bGetToCorrectRaceMenu);
		Assert.Null(Ctx.netRcpMsg);
		Assert.Contains("Disconnect", EngineHost.NetworkEvents);
		Assert.DoesNotContain(NetworkView.SentRPCs, r => r.name == "OnRcpMsgMainMenu");

		// Menu from the pause menu of a running network race tells the other player and leaves.
		gs = NetRace(true);
		PressPause();
		Click(gs.hud.MenuButton, 1.2f);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal("OnRcpMsgMainMenu() OthersBuffered", Sent().Last());
	}

	[Fact]
	public void DifficultyMenuSetsTheDifficulty()
	{
		Hud hud = RaceHud();
		Assert.False(hud.DifficultyMenu.active);
		hud.ShowDifficultyMenu();
		Assert.True(hud.DifficultyMenu.active);
		// The third difficulty button selects HARD and closes the menu.
		Click(hud.DifficultyMenu.transform.Find("DifficultyButtons/Diff3Button").GetComponent<UIButton>(), 0.1f);
		Assert.Equal(DifficultyLevel.HARD, Ctx.m_difficulty);
		Assert.False(hud.DifficultyMenu.active);
	}

	[Fact]
	public void CrashAndWrongWayEffectsAndDistanceTexts()
	{
		Hud hud = RaceHud();
		// An effect counts as shown only when both its sprite and its child text render. Index 0
		// is the crash effect and index 1 is wrong way.
		Func<int, bool> shown = i => hud.GFX_SpriteArray[i].renderer.enabled && hud.GFX_SpriteArray[i].GetComponentInChildren<SpriteText>().renderer.enabled;
		Assert.False(shown(0) || shown(1));
		hud.ShowGFX(Hud.GFX.CRASH);
		Assert.True(shown(0) && !shown(1) && hud.IsGFXShowed(Hud.GFX.CRASH));
		hud.ShowGFX(Hud.GFX.WRONG_WAY);
		Assert.True(!shown(0) && shown(1) && hud.IsGFXShowed(Hud.GFX.WRONG_WAY));
		hud.HideGFX();
		Assert.False(shown(0) || shown(1));

		// Converts 100 m into path-index units, so converting back should print "100m".
		float fHundredMeters = 100f * GameSingleton.Instance.pathAdapter.meter2VisualPathIndex;
		Assert.Equal("100m", hud.ConvertDistanceInPathIndexToString(fHundredMeters));
		Assert.Equal("1609m", hud.ConvertDistanceToString(1609f));
		// With bShowMph the same distances print in imperial units: 100 m gives "109yd" and 1609 m
		// gives "1.00mi", with two decimals.
		Ctx.bShowMph = true;
		Assert.Equal("109yd", hud.ConvertDistanceInPathIndexToString(fHundredMeters));
		Assert.Equal("1.00mi", hud.ConvertDistanceToString(1609f));
	}
}
