/*
 * Loads the menu scene with LoadMenu and drives RootMenu with clicks, the Back key and typed
 * strings. It checks the focused page, which renderers show, the car camera's pose, Ctx settings
 * and the save file on disk. The helpers wrap the common steps: Shown reads a renderer's enabled
 * flag, Back presses Back and waits 2.2 s, Type feeds one frame of typed text, and CamAt compares
 * the car camera with a CamPos pose. Static GameContext flags a test turns on are reset in finally
 * blocks.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static TestUtil;

// The main menu from RootMenu.Start, in the menu scene kept as data (Data/MenuScene.json).
public class MenuTests : IDisposable
{
	public void Dispose() { Assert.Empty(EngineHost.Exceptions); } // no script may have thrown

	/// <summary>
	/// Looked up on each use, because every test loads a fresh scene.
	/// </summary>
	static RootMenu Root { get { return Find<RootMenu>("RootMenu"); } }
	static bool Shown(string path) { return Go(path).renderer.enabled; }

	/// <summary>
	/// 2.2 seconds lets page transitions finish before the asserts read focus or renderers.
	/// </summary>
	static void Back() { Input.PressButton("Back"); EngineHost.Run(2.2f); }
	/// <summary>
	/// Cheat codes are read from typed text, so the whole code arrives as one frame's input string.
	/// </summary>
	static void Type(string sCode) { Input.SetInputString(sCode); EngineHost.Frame(); }
	/// <summary>
	/// A pose counts as reached when the car camera's local position is within 1 cm of the numbered
	/// CamPos child.
	/// </summary>
	static bool CamAt(int nPose) { return (Find<Camera>("CarCamera").transform.localPosition - Scene.Find("CamPos/" + nPose).localPosition).magnitude < 0.01f; }

	[Fact]
	public void StartSequenceThenPagesBackButtonsAndBackKey()
	{
		LoadMenu();
		Assert.False(Shown("Fader"));
		Assert.True(Shown("Bumper/BumperFireForgetOn") && Shown("Bumper/BumperSubtitleOn"));
		Assert.Equal((int)MenuType.Solo, Root.nCurrentFocus);
		Assert.True(Shown("Solo/1_Play"));
		Assert.False(Shown("Play/Solo"));

		Click("Solo/1_Play");
		Assert.Equal((int)MenuType.Play, Root.nCurrentFocus);
		Assert.False(Shown("Solo/1_Play"));
		Click("Play/Solo");
		Assert.Equal((int)MenuType.World, Root.nCurrentFocus);
		Assert.Equal(RaceMode.FreeRun, Ctx.raceMode);
		Assert.True(Shown("Map/TextLine/Text"));
		// The world map moves the car camera to pose 9.
		Assert.True(CamAt(9));
		Back();
		Assert.Equal((int)MenuType.Play, Root.nCurrentFocus);
		Assert.False(Shown("Map/TextLine/Text"));
		Back();
		Assert.Equal((int)MenuType.Solo, Root.nCurrentFocus);
	}

	[Fact]
	public void LeavingTheGarageOnALockedCarSelectsTheLastUnlockedOne()
	{
		// Starts with car 1 selected, so leaving the garage falls back to car 0.
		LoadMenu(true, s => Ctx.selectedCar = 1);
		Click("Solo/3_Garage");
		Assert.Equal((int)MenuType.Garage, Root.nCurrentFocus);
		Click("Garage/BackTitle");
		Assert.Equal(0, Ctx.selectedCar);
		Assert.True(Root.m_PlayerCars[0].active);
		Assert.False(Root.m_PlayerCars[1].active);
		// Car 1 still exists, cloned from MenuCar1, but it is inactive.
		Assert.Equal("MenuCar1(Clone)", Root.m_PlayerCars[1].name);
	}

	[Fact]
	public void BackFromAFreeRunOpensTheWorldMap()
	{
		// The flag that HudTests' world-map button sets is used up here: the menu clears it and
		// opens on the World page directly.
		LoadMenu(true, s => Ctx.m_bGetToCorrectRaceMenu = true);
		Assert.Equal((int)MenuType.World, Root.nCurrentFocus);
		Assert.False(Ctx.m_bGetToCorrectRaceMenu);
		Assert.False(Shown("Solo/1_Play"));
	}

	[Fact]
	public void PlayerNameOnFirstStartThenFromThePseudoButton()
	{
		LoadMenu(false);
		PlayerNameTextField popup = PlayerNameTextField.GetInstance();
		Assert.Equal("New player", popup.m_titleText.Text);
		Assert.Same(popup.m_textField, UIManager.instance.FocusObject);
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, Find<UIButton>("Solo/1_Play").controlState);
		// Each \b erases one character, and \n confirms the name and closes the popup.
		Input.SetInputString("\b\b\b\b\b\bAce\n");
		EngineHost.Run(0.5f);
		Assert.False(PlayerNameTextField.IsPopupOpened());
		Assert.True(Ctx.IsPlayerNameValidated());
		Assert.Equal("Ace", Find<SpriteText>("PlayerPanel/Name").Text);
		Assert.Equal(UIButton.CONTROL_STATE.NORMAL, Find<UIButton>("Solo/1_Play").controlState);

		Click("Solo/Pseudo", 0.1f);
		// An empty name is not accepted, so the name stays "Ace".
		PlayerNameTextField.GetInstance().m_textField.Text = "";
		Click(PlayerNameTextField.GetInstance().m_okButton, 0.1f);
		Assert.Equal("Ace", Ctx.GetPlayerName());
		Click("Solo/Pseudo", 0.1f);
		PlayerNameTextField.GetInstance().m_textField.Text = "Bob";
		Click(PlayerNameTextField.GetInstance().m_okButton, 0.1f);
		Assert.False(PlayerNameTextField.IsPopupOpened());
		Assert.Equal("Bob", Find<SpriteText>("PlayerPanel/Name").Text);
	}

	[Fact]
	public void OptionsSlidersToggleLanguagesControlsAndCredits()
	{
		LoadMenu();
		Click("Solo/4_Options");
		Find<UISlider>("Option/slider_bgm").Value = 0.25f;
		// The slider change is written to the save file at once, without any save call.
		SaveGame save = SaveGame.FromJson(File.ReadAllText(Path.Combine(Application.persistentDataPath, GameContext.SAVE_FILE)));
		Assert.Equal(0.25f, save.fBgmVolume);

		PackedSprite toggle = Find<PackedSprite>("Option/FlightUpDown/Toggle");
		Assert.Equal("Off", toggle.curAnim);
		Click("Option/FlightUpDown", 0.1f);
		Assert.True(Ctx.IsFlightUpDownInversed());
		Assert.Equal("On", toggle.curAnim);

		Click("Option/Languages", 0.5f);
		Assert.True(Root.m_BottomBar.m_bIsVisible && Go("BottomBar/Lang").active);
		// Clicking Languages a second time hides the bottom bar and the language row again.
		Click("Option/Languages", 0.5f);
		Assert.False(Root.m_BottomBar.m_bIsVisible || Go("BottomBar/Lang").active);

		Click("Option/Controls", 0.1f);
		Assert.True(FF_ControlsPopup.IsPopupOpened());
		Back();
		Assert.False(FF_ControlsPopup.IsPopupOpened());

		// One second in, the credits roll is showing and the Reinit label is hidden. Back ends the
		// roll and brings the label back.
		Click("Option/Credits", 1f);
		Assert.True(Go("Option/CreditsRoll").active);
		Assert.Equal(0f, Find<SpriteText>("Option/Reinit/control_text").Color.a);
		Back();
		Assert.False(Go("Option/CreditsRoll").active);
		Assert.Equal(1f, Find<SpriteText>("Option/Reinit/control_text").Color.a);
		// After 3 s the roll has ended by itself and the menu stays on the Option page.
		Click("Option/Credits", 3f);
		Assert.False(Go("Option/CreditsRoll").active);
		Assert.Equal(1f, Find<SpriteText>("Option/Reinit/control_text").Color.a);
		Assert.Equal((int)MenuType.Option, Root.nCurrentFocus);
	}

	[Fact]
	public void GarageBarsMoveTheCarCamera()
	{
		LoadMenu();
		Click("Solo/3_Garage");
		Assert.True(CamAt(3));
		// Garage pages move the camera: pose 3 for the garage, 7 for paintings and 8 for stickers.
		// Clicking Stickers again closes its bar and returns to pose 3.
		Click("Garage/Paintings");
		Assert.True(Go("BottomBar/BrakeLights").active);
		Assert.True(CamAt(7));
		Click("Garage/Stickers");
		Assert.True(Go("BottomBar/Sticker").active && !Go("BottomBar/BrakeLights").active);
		Assert.True(CamAt(8));
		Click("Garage/Stickers");
		Assert.False(Root.m_BottomBar.m_bIsVisible || Go("BottomBar/Sticker").active);
		Assert.True(CamAt(3));
	}

	[Fact]
	public void ReinitialiseAsksThenResetsOnYesOnly()
	{
		LoadMenu();
		Click("Solo/4_Options");
		Find<UISlider>("Option/slider_bgm").Value = 0.25f;
		Click("Option/FlightUpDown", 0.1f);
		// A score flag set here shows that Yes clears the score data too.
		Ctx.GetSaveGame().scoreData.entries[0][0].bIsPlayerScore = true;
		Click("Option/Reinit", 0.1f);
		Assert.True(Root.m_BuyPopup.IsPopupOpened);
		Assert.Equal("Erase all your progress?", Find<SpriteText>("BuyPopup/Text").Text);
		Click("BuyPopup/No", 0.1f);
		Assert.False(Root.m_BuyPopup.IsPopupOpened);
		// No leaves every setting as it was.
		Assert.Equal(0.25f, Ctx.GetBgmVolume());

		Click("Option/Reinit", 0.1f);
		Click("BuyPopup/Yes", 0.1f);
		// Yes restores the defaults: volume 1, the flight toggle Off and the name "Player". It
		// also writes an unvalidated name to the save file.
		Assert.Equal(1f, Find<UISlider>("Option/slider_bgm").Value);
		Assert.Equal("Off", Find<PackedSprite>("Option/FlightUpDown/Toggle").curAnim);
		Assert.False(Ctx.IsPlayerNameValidated());
		Assert.Equal("Player", Find<SpriteText>("PlayerPanel/Name").Text);
		Assert.False(Ctx.GetSaveGame().scoreData.entries[0][0].bIsPlayerScore);
		Assert.False(SaveGame.FromJson(File.ReadAllText(Path.Combine(Application.persistentDataPath, GameContext.SAVE_FILE))).bPlayerNameValidated);
		Assert.Equal("Your progress has been erased.", Find<SpriteText>("BuyPopup/Text").Text);
		Click("BuyPopup/OK", 0.1f);
		Assert.False(Root.m_BuyPopup.IsPopupOpened);
	}

	[Fact]
	public void QuitAsksThenQuitsOnYesOnly()
	{
		LoadMenu();
		Click("Solo/5_Quit", 0.1f);
		Assert.True(Root.m_BuyPopup.IsPopupOpened);
		Back();
		Assert.False(Root.m_BuyPopup.IsPopupOpened || EngineHost.QuitRequested);
		Click("Solo/5_Quit", 0.1f);
		Click("BuyPopup/Yes", 0.1f);
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void EachCheatCodeDoesItsToggle()
	{
		LoadMenu();
		// The lock icon shows until the unlock_all code is typed.
		Assert.True(Shown("BottomBar/BrakeLights/Heart/Lock"));
		Type("unlock_all");
		Assert.True(Ctx.m_bUnlockCheat);
		Assert.False(Shown("BottomBar/BrakeLights/Heart/Lock"));
		Renderer brakeLights = Root.m_PlayerCars[0].transform.Find("BrakeLights").renderer;
		Type("heart_brakelights");
		Assert.Equal((int)BrakeLightsId.HEART, Ctx.GetCurrentCarBrakeLightsId());
		Assert.Equal("BrakeLightsHeart", brakeLights.sharedMaterial.name);
		Type("heart_brakelights");
		Assert.Equal("BrakeLightsNormal", brakeLights.sharedMaterial.name);
		// Each entry is a code and a scene path, split at ':'. Typing the code flips that object's
		// active state.
		foreach (string s in new string[] { "menu_light0:Decor/Lights/Light", "menu_light1:Decor/Lights/WorldMapLight", "menu_fog:Fog", "version:Version" })
		{
			GameObject go = Go(s.Split(':')[1]);
			bool bWas = go.active;
			Type(s.Split(':')[0]);
			Assert.NotEqual(bWas, go.active);
		}
		Type("menu_car");
		Assert.False(Root.m_PlayerCars[0].active);
		Type("menu_bkg");
		Assert.False(Go("Bkg").active);
		// Decor is gone only after one more frame has run.
		EngineHost.Frame();
		Assert.Null(Scene.Find("Decor"));

		GameContext.SHOW_FPS = true;
		try
		{
			Type("show_fps");
			EngineHost.Run(3f);
			// With SHOW_FPS on, the frame rate is written on the Play button's text. Parsing with
			// the invariant culture reads the decimal point the same way in any locale.
			Assert.InRange(float.Parse(Find<UIButton>("Solo/1_Play").Text, System.Globalization.CultureInfo.InvariantCulture), 29f, 31f);
		}
		finally
		{
			GameContext.SHOW_FPS = false;
		}
	}

	[Fact]
	public void TitleBarSlidesOpenWithTheRankThenShut()
	{
		LoadMenu();
		PlayerTitleBar bar = Find<PlayerTitleBar>("PlayerTitleBar");
		Root.StartCoroutine(bar.Show());
		EngineHost.Run(0.5f);
		Assert.Equal("Newbie", bar.m_Text.Text);
		// The trunk is the text's width plus 10, e.g. a 60-wide "Newbie" gives a 70-wide trunk.
		Assert.Equal(bar.m_Text.GetWidth("Newbie") + 10f, bar.m_Trunk.width);
		Root.StartCoroutine(bar.Hide());
		EngineHost.Run(0.5f);
		Assert.True(bar.m_bIsHidden);
		Assert.False(bar.m_Text.renderer.enabled);
	}

	[Fact]
	public void MenuBackgroundScrollsWithTime()
	{
		LoadMenu();
		SimpleSprite sky = Find<SimpleSprite>("Bkg/Sky");
		float fX = sky.lowerLeftPixel.x;
		EngineHost.Run(3f);
		// The sky scrolls 100 pixels per second and wraps at its 512-pixel width, e.g. starting at
		// 400, 3 s gives (400 + 300) mod 512 = 188.
		Assert.Equal(Mathf.Repeat(fX + 300f, 512f), sky.lowerLeftPixel.x, 2);
		Assert.Equal(new Vector2(512, 256), sky.pixelDimensions);
	}

	[Fact]
	public void AButtonWithoutALabelFlickersBackToWhite()
	{
		// The Records label is detached before the menu starts, so the button has no SpriteText.
		// Its flicker must still end at full alpha without throwing, which Dispose checks.
		LoadMenu(true, s => s.Find("Solo/2_Records/control_text").parent = null);
		UIButton records = Find<UIButton>("Solo/2_Records");
		Assert.Null(records.GetComponentInChildren<SpriteText>());
		EngineHost.Run(5f);
		Assert.Equal(1f, records.Color.a);
	}
}
