/*
 * Drives the in-race heads-up display. On Start it resolves the shared GameContext, rescales or
 * hides the touch buttons by platform, hides the pause, ending and difficulty panels, and wires
 * the menu buttons to the navigation handlers. Each frame, once the game state has left
 * Initialization and until the ending phase begins, Update calls the overridable UpdateHUD, polls
 * pause input and advances a text-refresh frame counter. Pause and UnPause save and restore the
 * time settings, toggle the context's pause and, in multiplayer, exchange pause messages with the
 * other player. Scene changes first fade to black through the shared fader sprite, then reset the
 * time scale and load a level, while ShowEndingMessage switches the HUD into its ending phase and
 * frames the stopped car.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Hud : MonoBehaviour
{
	#region VARIABLES

	public static float MINIMUM_CASH = 10;

	/// <summary>
	/// Indexes into GFX_SpriteArray; Count is the number of entries ShowGFX walks and also a value
	/// that matches no sprite, so ShowGFX(GFX.Count) hides them all.
	/// </summary>
	public enum GFX
	{
		CRASH,
		WRONG_WAY,
		Count
	}
	/// <summary>
	/// Indexes into CountDownSpriteArray; SetCountDown acts only when that array holds exactly
	/// Count (two) sprites.
	/// </summary>
	public enum CountDownType
	{
		READY,
		GO,
		Count
	}
	
	/// <summary>
	/// Parent of the on-screen touch buttons; may be null, and each use checks for that. Its active
	/// flag gates touch pause detection.
	/// </summary>
	public GameObject iOSButtons;
	
	public PackedSprite[] CountDownSpriteArray;
	
		// POPUP
	public BuyPopup				m_BuyPopup;
	
    public SpriteText SpeedText;
    public SpriteText SpeedUnitText;

    public GameObject PauseMenu;
	public GameObject DifficultyMenu;
    
	// HUD BLOCK
	public GameObject			m_goTopLeftBlock;
	public GameObject			m_goTopCenterBlock;
	public GameObject			m_goTopRightBlock;
	
    public UIButton RestartButton;
    public UIButton RestartButtonEndMenu;
    public UIButton ContinueButtonEndMenu;
	public UIButton NextButtonEndMenu;
	public UIButton QuitButtonEndMenu;
	public UIButton SelectConflictButton;
    public UIButton ResumeButton;
    public UIButton MenuButton; 

    public UIButton AbortButton; 
    public UIButton ControlsButton; 
	
	public EndBoxTexts m_EndingPanel;
	public EndBoxTexts m_EndingPanelMulti;
	
	public Camera HudCamera;
	
	/// <summary>
	/// Offsets in the player car's local space used by ShowEndingMessage: the Left pair places and
	/// aims the camera normally, the Right pair when the car is on a back track.
	/// </summary>
	public Vector3 m_v3RelativeCameraOffsetLeft       = new Vector3(-1.51f, 0.97f, 7.05f);
	public Vector3 m_v3RelativeCameraOffsetRight      = new Vector3(2.27f, 0.97f, 7.05f);
	public Vector3 m_v3RelativeTargetOffsetLeft       = new Vector3(0.10f, 0.97f, 5.22f);
	public Vector3 m_v3RelativeTargetOffsetRight      = new Vector3(3.60f, 0.97f, -2.24f);
	public float   m_fEndingCameraFov                 = 60.0f;
	
	/// <summary>
	/// Full-screen sprite whose alpha FadeIn and FadeOut animate; m_bIsFading is true while either
	/// runs.
	/// </summary>
	public PackedSprite m_Fader; 
	public bool m_bIsFading;
	/// <summary>
	/// None of these is written in this class; while any is true, a touch does not count as a pause
	/// request in IsIOsTouchEnterInPause.
	/// </summary>
	public bool Braking = false;
	public bool Boosting = false;
	public bool Drifting = false;
	
	public float BoostMaskXposRedux = 0.72448f;
	
	/// <summary>
	/// Read-only view of m_bEndingPhase, which ShowEndingMessage sets to true and nothing in this
	/// class resets, so HUD updates stop for the rest of the scene.
	/// </summary>
	public bool bEndingPhase  
	{ 
		get { return m_bEndingPhase; }
		
	}
	
	public PackedSprite[] GFX_SpriteArray;	
	#endregion
	
	#region BASE_FUNCTIONS
	protected GameContext m_context;

	protected bool m_bEndingPhase=false;
    /// <summary>
    /// Time settings captured by Pause and written back by UnPause; these defaults apply if UnPause
    /// runs without an earlier Pause.
    /// </summary>
    private float m_fTimeScaleBeforePause=1.0f;
    private float m_fFixedDeltaTimeBeforePause=0.02f;

	/// <summary>
	/// Update increments it every frame and resets it to 0 once it exceeds 6, so after each Update
	/// it cycles 1 to 6 then 0, a seven-frame period.
	/// </summary>
	protected int			m_nFrameCountAfterTextUpdate = 0; // frame count since last text update
	
	// FPS
	public FPS		m_fps;
	
	/// <summary>
	/// Runs before Start: hides every GFX sprite and shows the READY sprite, neither of which needs
	/// m_context yet.
	/// </summary>
	private void Awake()
    {
		HideGFX();
        SetCountDown(CountDownType.READY);
	}
	
	// Use this for initialization
	protected virtual void Start ()
	{
		// The FPS component is added only when SHOW_FPS is on; otherwise m_fps keeps whatever the
		// inspector assigned.
		if (GameContext.SHOW_FPS)
		{
			m_fps = gameObject.AddComponent<FPS>();
		}
		
		m_context = GameSingleton.Instance.context;

		if (iOSButtons != null)
		{
			if (GameContext.MOBILE_VERSION)
			{
				if (GameContext.IPHONE_PLATFORM)
				{
					// On iPhone, a button farther than 10 units from its parent on an axis is
					// pushed out by 1.34 on that axis, and every button is scaled by 1.34; a local
					// x of 20 becomes 26.8 while an x of 5 stays 5.
					Vector3	pos = Vector3.zero;
					const float scaleMultiplier = 1.34f;
					
					UIButton[] buttonArray = iOSButtons.GetComponentsInChildren<UIButton>();
					foreach (UIButton button in buttonArray)
					{
						pos = button.transform.localPosition;
						
						pos.x = (Mathf.Abs(pos.x) > 10.0f) ? pos.x * scaleMultiplier : pos.x;
						pos.y = (Mathf.Abs(pos.y) > 10.0f) ? pos.y * scaleMultiplier : pos.y;
						
						button.transform.localPosition = pos;
						button.transform.localScale = Vector3.one * scaleMultiplier;
					}
				}	
			}
			else
			{
				// Non-mobile builds hide the touch buttons, which also turns off touch pause
				// detection since it checks iOSButtons.active.
				iOSButtons.SetActiveRecursively(false);
			}
		}

        PauseMenu.SetActiveRecursively(false);
		m_EndingPanel.gameObject.SetActiveRecursively(false);
		m_EndingPanelMulti.gameObject.SetActiveRecursively(false);
		
		// Find returns null when the path is absent, in which case the fourth boost element is
		// simply left alone.
		Transform tBoost4 = m_goTopLeftBlock.transform.Find("Boost/Boost4");
		if(tBoost4 != null)
			tBoost4.gameObject.SetActiveRecursively(false);

        // The pause-menu Restart and the end-menu Restart share one handler.
        ResumeButton.SetValueChangedDelegate(Resume);
        RestartButton.SetValueChangedDelegate(Restart);
        RestartButtonEndMenu.SetValueChangedDelegate(Restart);
        NextButtonEndMenu.SetValueChangedDelegate(Next);
		ContinueButtonEndMenu.SetValueChangedDelegate(Continue);
        QuitButtonEndMenu.SetValueChangedDelegate(BackToMenu);
		SelectConflictButton.SetValueChangedDelegate(BackToWorldMap);
		MenuButton.SetValueChangedDelegate(BackToMenu);
		AbortButton.SetValueChangedDelegate(Quit);
		ControlsButton.SetValueChangedDelegate(obj => FF_ControlsPopup.OpenPopup());
                
		// A multiplayer client may not restart: its Restart button loses its handler and is
		// disabled, and Pause re-enables it only on the server.
		if (m_context.raceMode == RaceMode.Multi && Network.isClient)
		{
			RestartButton.SetValueChangedDelegate(null);
			RestartButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
		
		DifficultyMenu.SetActiveRecursively(false);
    }
	
	/// <summary>
	/// Drops this component's references to scene objects when it is destroyed.
	/// </summary>
	protected virtual void OnDestroy()
	{
		{
		    iOSButtons = null;
		    
		    CountDownSpriteArray = null;
		    
		    SpeedText = null;

		    SpeedUnitText = null;
		
		    PauseMenu = null;
		    
		    RestartButton = null;
		    RestartButtonEndMenu = null;
		    ContinueButtonEndMenu = null;
		    NextButtonEndMenu = null;
		    QuitButtonEndMenu = null;
		    SelectConflictButton = null;
		    ResumeButton = null;
		    MenuButton = null;

		    m_Fader = null;
		}
	}
	
	public virtual void InitValues() {}

	// Update is called once per frame
	private void Update ()
	{
		// Nothing runs once the ending phase starts, nor before a game state exists or while it is
		// still in Initialization.
		if (!m_bEndingPhase)
		{
			GameState gameState = GameSingleton.Instance.gameState;
			
			if (gameState == null || gameState.phase == GameState.Phase.Initialization)
			{
				return;
			}
			
			if (iOSButtons != null)
			{
				if(iOSButtons.active)
				{
				}
			}
			UpdateHUD();
			UpdatePauseInput();

			++m_nFrameCountAfterTextUpdate;

			const int textRefreshRate = 6;
			if (m_nFrameCountAfterTextUpdate > textRefreshRate)
				m_nFrameCountAfterTextUpdate = 0;
		}
		// don't process input during ending
	}

	/// <summary>
	/// Mobile builds pause on a qualifying touch; desktop builds, and the editor even for mobile
	/// builds, toggle pause with the Pause button, ignored while the controls popup is open. With
	/// cheat codes enabled, a paused game resumes on Flying instead of Pause.
	/// </summary>
	protected void UpdatePauseInput()
	{
		if(GameContext.MOBILE_VERSION  && iOSButtons != null  && iOSButtons.active && IsIOsTouchEnterInPause())
		{
            Pause();
		}

		if (!GameContext.MOBILE_VERSION || Application.isEditor)
		{
			if (FF_ControlsPopup.IsPopupOpened() == false)
			{
		        if (GameContext.isPaused)
		        {
					if (m_context.m_cheatCodes.m_bIsEnabled == true)
					{
						if (Input.GetButtonDown("Flying"))
                        {
                            UnPause();
                        }
					}
					else
					{
						if (Input.GetButtonDown("Pause"))
                        {
                            UnPause();
                        }
					}
		        }
		        else
		        {
		            if (Input.GetButtonDown("Pause"))
		            {
		           		Pause();
		            }
		        }
			}
		}
	}

	/// <summary>
	/// True only on the frame the first touch begins, when the game is unpaused, no brake, boost or
	/// drift is active, and the touch lies above the bottom 30% of the screen; touch y grows upward
	/// from the bottom, so on an 800-pixel-high screen y must exceed 240.
	/// </summary>
	protected virtual bool IsIOsTouchEnterInPause()
	{
		if(Input.touchCount>0 )
		{
			if(!Drifting && !Boosting && !Braking && !GameContext.isPaused)
			{
				Touch firstTouch = Input.GetTouch(0);
				if(firstTouch.phase==TouchPhase.Began)
				{	
					if(firstTouch.position.y>(Screen.height*0.3f))
					{
						return true;
					}
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Called each frame by Update once the game state is past Initialization; the base does
	/// nothing.
	/// </summary>
	protected virtual void UpdateHUD()	{}

	/// <summary>
	/// fDistance is in path-index units: dividing by meter2VisualPathIndex gives metres, and
	/// 1.0936133 turns metres into yards; with meter2VisualPathIndex 2, an input of 100 gives "50m"
	/// or "55yd". Format "#" prints nothing for 0, so zero shows as just "m" or "yd". Returns an
	/// empty string without a path adapter.
	/// </summary>
	public string ConvertDistanceInPathIndexToString(float fDistance)
	{	
		string distanceString = string.Empty;
		if (GameSingleton.Instance.pathAdapter != null)
		{
			float meterScaler = (1.0f / GameSingleton.Instance.pathAdapter.meter2VisualPathIndex);
			if (m_context.bShowMph)
			{
				float yardScaler = meterScaler * 1.0936133f;
				distanceString = (Mathf.Round(fDistance * yardScaler)).ToString("#") + "yd";
			}
			else
			{
				distanceString = (Mathf.Round(fDistance * meterScaler)).ToString("#") + "m";
			}
		}
		return distanceString;
	}
	
	/// <summary>
	/// fDistance is taken as metres. Miles are shown as fDistance / 1609.344, so 1609 becomes "1.00mi".
	/// </summary>
	public string ConvertDistanceToString(float fDistance)
	{	
		string distanceString = string.Empty;
		if (m_context.bShowMph)
		{
			distanceString = (fDistance / 1609.344f).ToString("#0.00") + "mi";
		}
		else
		{
			// Metres are rounded, and format "#" prints nothing for 0, giving "m".
			distanceString = (Mathf.Round(fDistance)).ToString("#") + "m";
		}
		return distanceString;
	}

	public void Pause()	
	{
		Pause(false);
	}

    /// <summary>
    /// Ignored unless the race is in the Racing phase, so the pause menu cannot open during
    /// countdown or after the finish.
    /// </summary>
    public void Pause(bool bIsPausedByOther)
	{
        GameState gameState = GameSingleton.Instance.gameState;
        if(gameState.phase != GameState.Phase.Racing) {
			return;
		}
		
		// Saved here and restored by UnPause.
		m_fTimeScaleBeforePause = Time.timeScale;
		m_fFixedDeltaTimeBeforePause = Time.fixedDeltaTime;
		
        m_context.TogglePause(true);
		
		if (m_context.raceMode == RaceMode.Multi)
		{
			// Locks every pause-menu button; m_bIsGamePausedByOther then also makes a local
			// UnPause() return without effect.
			if (bIsPausedByOther)
			{
				ResumeButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
				RestartButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
				MenuButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
				AbortButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
				ControlsButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);

				m_context.m_bIsGamePausedByOther = true;
			}
			else
			{
				// Restart stays disabled on a client, matching Start.
				if (Network.isServer)
				{
					RestartButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
				}
				ResumeButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
				MenuButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
				AbortButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
				ControlsButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
				
				// Asks the other player to pause as well.
				m_context.netRcpMsg.SendRcpMsgPause(true);
			}
		}
		
        PauseMenu.SetActiveRecursively(true);
        if (!Application.isEditor)
        {
            Screen.showCursor = true;
        }
        // Volume ratio goes to 0.5 while paused and back to 1.0 in UnPause.
        m_context.SetVolumeRatio(0.5f, 0.0f);
		
		GameSingleton.Instance.ReleaseLoadedResources();
    }

    public void UnPause()
	{
		UnPause(false);
	}
	
    /// <summary>
    /// A remote unpause clears the paused-by-other flag instead of sending a message, so the two
    /// players do not echo pause messages back and forth. Time scale returns through ScaleTime and
    /// the fixed step is written directly, both from the values Pause saved.
    /// </summary>
    public void UnPause(bool bIsUnpausedByOther)
	{
		if (m_context.m_bIsGamePausedByOther == true && !bIsUnpausedByOther)
		{
			// In Multi, only one player could make it pause or unpause the game.
			// In this case, player11 pauses the game ...
			// It triggers a RCP Msg to Player2 menus, so he can pause too.
			// However, it triggers also a Pause/Unpause RCP Msg to Player1.
			// Player1 never pause the game in order to avoid Bug7143 ( Authorized player is kicked off of the game when starting race with being mute )
			// In order to avoid this Pause/Unpause msg loop, only Player1 can continue a game paused by the second player.
			return;
		}
		
        m_context.TogglePause(false);
		if (m_context.raceMode == RaceMode.Multi)
		{
			if (bIsUnpausedByOther)
			{
				m_context.m_bIsGamePausedByOther = false;
			}
			else
			{
				m_context.netRcpMsg.SendRcpMsgPause(false);
			}
		}
		m_context.ScaleTime(m_fTimeScaleBeforePause);
		Time.fixedDeltaTime = m_fFixedDeltaTimeBeforePause;
		
        PauseMenu.SetActiveRecursively(false);
        if (!Application.isEditor)
        {
            Screen.showCursor = false;
        }
        m_context.SetVolumeRatio(1.0f);
    }
	
	#endregion
	
	
	#region MENU_NAVIGATION	

	/// <summary>
	/// When selectedRace is below 0 the menu is first moved onto the GUI layer. Each of the three
	/// difficulty buttons found under DifficultyButtons gets OnDifficultyChoosen and its
	/// DifficultyLevel in data; a missing button is skipped.
	/// </summary>
	public void ShowDifficultyMenu()
	{
		if(DifficultyMenu != null)
		{
			if(m_context.selectedRace < 0)
			{
				lwUtils.SetLayerRecursively(DifficultyMenu.transform, LayerMask.NameToLayer("GUI"));
			}
			
			DifficultyMenu.SetActiveRecursively(true);
			
			Transform diff1Button = DifficultyMenu.transform.Find("DifficultyButtons/Diff1Button");
			if(diff1Button != null)
			{
				diff1Button.GetComponent<UIButton>().SetValueChangedDelegate(OnDifficultyChoosen);
				diff1Button.GetComponent<UIButton>().data = DifficultyLevel.EASY;
			}
			
			Transform diff2Button = DifficultyMenu.transform.Find("DifficultyButtons/Diff2Button");
			if(diff2Button != null)
			{
				diff2Button.GetComponent<UIButton>().SetValueChangedDelegate(OnDifficultyChoosen);
				diff2Button.GetComponent<UIButton>().data = DifficultyLevel.NORMAL;
			}
			
			Transform diff3Button = DifficultyMenu.transform.Find("DifficultyButtons/Diff3Button");
			if(diff3Button != null)
			{
				diff3Button.GetComponent<UIButton>().SetValueChangedDelegate(OnDifficultyChoosen);
				diff3Button.GetComponent<UIButton>().data = DifficultyLevel.HARD;
			}
		}
	}
	
	/// <summary>
	/// Reads the level back from the button data stored by ShowDifficultyMenu; obj must be a
	/// UIButton for the cast to succeed.
	/// </summary>
	public void OnDifficultyChoosen(IUIObject obj)
	{
		UIButton thisButton = (UIButton) obj;
		m_context.m_difficulty = (DifficultyLevel)thisButton.data;
		DifficultyMenu.SetActiveRecursively(false);
	}
	
    // back to entrance animation
    protected void BackToMenu(IUIObject obj)
    {
        // In multiplayer, leaving before the race has ended tells the other player to go to the
        // main menu too; after the end no message is sent.
        GameState gameState = GameSingleton.Instance.gameState;

        if (m_context.raceMode == RaceMode.Multi && gameState.m_bEndOfRace == false)
        {
            m_context.netRcpMsg.SendRcpMsgMainMenu();
        }

        BackToMenu();
    }
	
	/// <summary>
	/// Flags the menu to reopen on race selection, then fades out and loads Menu without tearing
	/// down multiplayer objects.
	/// </summary>
	public void BackToWorldMap(IUIObject obj)
    {
		m_context.m_bGetToCorrectRaceMenu = true;
        m_context.PlaySFX(SFX.Back);
		StartCoroutine(FadeBackToMenu(false));
    }

	/// <summary>
	/// After a one-second fade to black, resets the time scale to 1 so the menu does not inherit a
	/// pause or slow motion. With bResetMulti in a multiplayer race it also stops the game state's
	/// coroutines and destroys the shared and network objects before loading Menu.
	/// </summary>
	private IEnumerator FadeBackToMenu(bool bResetMulti) 
	{
		yield return StartCoroutine(FadeOut(1.0f, Color.black));
		Time.timeScale = 1.0f;
		
		if (bResetMulti && m_context.raceMode == RaceMode.Multi)
		{
			GameSingleton.Instance.gameState.StopAllCoroutines();
			m_context.DestroyConcurrentData();
			m_context.DestroyNetworkObject();
		}

        if (!Application.isEditor)
        {
            Screen.showCursor = true;
        }
		
        m_context.Application_LoadLevel("Menu");
	}
	
    // we quit the scene
    public void Restart()
    {
        // Fades out and reloads the current scene; also reached through Restart(IUIObject).
        StartCoroutine(FadeRestart());
    }

    // we quit the scene
    public void Restart(IUIObject obj)
    {
		// send message to all clients that the game is restarting
        if (m_context.raceMode == RaceMode.Multi)
        {
            // Tells the others the race restarts on the current conflict, and clears the
            // paused-by-other flag so the new race starts unlocked.
            m_context.netRcpMsg.SendRcpMsgRestart(m_context.selectedConflict);
			m_context.m_bIsGamePausedByOther = false;
        }
		
        m_context.PlaySFX(SFX.Validate);
        Restart();
    }

    // call to enter next conflict
    public void Continue(IUIObject obj)
    {
        // Conflicts run 0 to 9. Below 9 the conflict just advances, so 4 becomes 5; at 9 the
        // difficulty rises to the next level and the conflict wraps to 0, unless already HARD,
        // where it stays 9. bIsLastRace is taken before this change, so finishing conflict 9 plays
        // the ending cutscene instead of returning to the menu.
        const int nLastConflict = 9;
        bool bIsLastRace = m_context.selectedConflict == nLastConflict;
        int nDifficulty = (int)m_context.m_difficulty;

        if (m_context.selectedConflict < nLastConflict)
            m_context.selectedConflict++;
        else if (nDifficulty < (int)DifficultyLevel.HARD) // progress in levels of difficulty
        {
            m_context.m_difficulty = (DifficultyLevel)(nDifficulty + 1);
            m_context.selectedConflict = 0;
        }

        // The track comes from the config's conflict-to-track table, indexed by the new conflict.
        m_context.selectedRace = GameSingleton.Instance.config.conflictToTrackArray[m_context.selectedConflict];
        m_context.UpdateConflictDif(m_context.selectedConflict, (int)m_context.m_difficulty);
		m_context.PlaySFX(SFX.Validate);

        if (bIsLastRace)
        {
            if (GameContext.IPHONE_VERSION && !GameContext.IPHONE4_PLATFORM)
            {
                // do not show on IPhone4
                    m_context.m_bShowRatePopup = true;
            }

			m_context.Application_LoadLevel("CutScene_Fin");
        }
        else
        {
            BackToMenu();
        }
    }

	/// <summary>
	/// The base plays the sound, puts the single-player ending panel on the Ignore Raycast layer,
	/// hides its Continue, Restart, Quit and world-map buttons, and moves Restart to the mirror of
	/// Continue's local position.
	/// </summary>
	public virtual void Next(IUIObject obj)
	{
		m_context.PlaySFX(SFX.Validate);

		lwUtils.SetLayerRecursively(m_EndingPanel.transform, LayerMask.NameToLayer("Ignore Raycast"));
        ContinueButtonEndMenu.gameObject.SetActiveRecursively(false);
        RestartButtonEndMenu.gameObject.SetActiveRecursively(false);
        RestartButtonEndMenu.transform.localPosition = -ContinueButtonEndMenu.transform.localPosition;
        QuitButtonEndMenu.gameObject.SetActiveRecursively(false);
		SelectConflictButton.gameObject.SetActiveRecursively(false);
	}

    public void Quit(IUIObject obj)
    {
		m_context.PlaySFX(SFX.Back);
        StartCoroutine(ConfirmQuit());
    }

    /// <summary>
    /// Waits for the popup's quit confirmation and exits the application only when m_bResponse is
    /// true.
    /// </summary>
    public IEnumerator ConfirmQuit()
    {
		yield return StartCoroutine(m_BuyPopup.ConfirmQuit());
        if(m_BuyPopup.m_bResponse)
        {
            Application.Quit();
        }
    }

	/// <summary>
	/// Outside multiplayer the menu reopens on race selection; the fade tears down multiplayer
	/// objects when the race is multiplayer.
	/// </summary>
	public void BackToMenu()
	{
		if (m_context.raceMode != RaceMode.Multi)
		{
			m_context.m_bGetToCorrectRaceMenu = true;
		}
		m_context.PlaySFX(SFX.Back);

		StartCoroutine(FadeBackToMenu(true));
	}
	
	/// <summary>
	/// After a one-second fade to black, restores the time scale, clears each other player's ready
	/// flag and score so the new race waits for them again, and reloads the current scene.
	/// </summary>
	private IEnumerator FadeRestart() 
	{
		yield return StartCoroutine(FadeOut(1.0f, Color.black));
		Time.timeScale = 1.0f;
		
		// reset ready on other players
		for (int i = 0; i < m_context.nOtherCount; ++i)
		{
			m_context.others[i].bIsReady = false;
			m_context.others[i].nScore = 0;
		}

		m_context.Application_LoadLevel(Application.loadedLevelName);
	}
	
	private IEnumerator FadeContinue() 
	{
		yield return StartCoroutine(FadeRestart());
	}
	
	#endregion
    

    #region MENU_BUTTONS
    // resume the game
    public void Resume(IUIObject obj)
    {
		m_context.PlaySFX(SFX.Validate);
        UnPause();
    }
    #endregion


	#region HUD_UPDATE	
	/// <summary>
	/// Shows only the sprite for type and hides the other; any other value, such as Count, hides
	/// both. GO also plays the countdown sound.
	/// </summary>
	public void SetCountDown(CountDownType type)
    {
        if (CountDownSpriteArray != null && CountDownSpriteArray.Length == (int) CountDownType.Count)
        {
			CountDownSpriteArray[(int) CountDownType.READY].renderer.enabled = (type == CountDownType.READY);
			CountDownSpriteArray[(int) CountDownType.GO].renderer.enabled = (type == CountDownType.GO);
			if (type == CountDownType.GO)
			{
				PlayCountDownSound();
			}
        }
    }
	
	public void PlayCountDownSound()
	{
		m_context.PlayOneShotSFX(SFX.Rollover);
	}
	
	/// <summary>
	/// The base ignores these values.
	/// </summary>
	public virtual void SetHudInfo(float BoostReserve, int extra, float speed)
	{
	}
	
	public void SetDamageRatio( float fDamageRatio )
	{
	}
	
    // Message shown at the end of the game
    public IEnumerator ShowEndingMessage(IList<int> Ranking,
	                                     float[] timings,
	                                     CZCamera camera, GameObject player, 
										 bool isCareer, int nStarAlreadyWon, int nStarCount, int extraStarGain,
										 IList<string> newChangePlayer, RaceConfig race)
    {
		// Set first so Update stops refreshing the HUD and reading pause input for the rest of the
		// scene.
		m_bEndingPhase = true;
		
		FF_CarGameplay cargp = player.GetComponent<FF_CarGameplay>();
		
		if (iOSButtons != null)
		{
			iOSButtons.SetActiveRecursively(false);
		}
		
 		m_goTopLeftBlock.SetActiveRecursively(false);
		
		// Ranking[i] is read as the 1-based rank of player i; the loop inverts it so slot rank-1
		// holds player i+1. Ranking {3,1,2} gives {2,3,1}.
		int nPlayerCount = Ranking.Count;
		int[] nPlayerOrderIdxArray = new int[nPlayerCount];
		for(int i = 0; i < nPlayerCount; ++i)
		{
			nPlayerOrderIdxArray[Ranking[i] - 1] = i + 1;
		}
		
		yield return new WaitForSeconds(1.0f);
		
		// Drag 10 is applied while the coroutine waits frame by frame for the car to be grounded,
		// so the car slows before the panel appears.
		player.rigidbody.drag = 10.0f; // smooth deceleration
		while (!cargp.isGrounded)
		{
			yield return null;
		}
		
		// The multiplayer panel shows in multiplayer, the other panel otherwise; nothing here runs
		// unless both are assigned.
		if(m_EndingPanel != null && m_EndingPanelMulti != null)
		{
			bool bIsInMulti = m_context.raceMode == RaceMode.Multi;
				
			m_goTopCenterBlock.SetActiveRecursively(false);
			
				// END OF RACE PANEL!
			m_EndingPanel.gameObject.SetActiveRecursively(!bIsInMulti);
			m_EndingPanelMulti.gameObject.SetActiveRecursively(bIsInMulti);
			
			// Velocities are zeroed and drags set to 1000 so the car stays still under the fixed
			// ending camera.
			player.rigidbody.velocity = Vector3.zero;
			player.rigidbody.angularVelocity = Vector3.zero;

			player.rigidbody.drag = 1000.0f; // instant brake
			player.rigidbody.angularDrag = 1000.0f;
			
			// Back-track races use the Right offsets, others the Left; both are transformed from
			// car space, so the shot follows the car's heading.
			if (!cargp.isBackTrack)
			{
				camera.transform.position = player.transform.TransformPoint(m_v3RelativeCameraOffsetLeft);
				camera.transform.LookAt(player.transform.TransformPoint(m_v3RelativeTargetOffsetLeft));
			}
			else
			{
				camera.transform.position = player.transform.TransformPoint(m_v3RelativeCameraOffsetRight);
				camera.transform.LookAt(player.transform.TransformPoint(m_v3RelativeTargetOffsetRight));
			}
			camera.camera.fieldOfView = m_fEndingCameraFov;
		}
    }
	#endregion
	
	#region FADE_METHODS
    //----------------------
    //	FadeIn()		:	Reveal the screen progressively from a color
    public IEnumerator FadeIn(float duration, Color fadeColor)
    {
		m_bIsFading = true;
		m_Fader.renderer.enabled = true; 
		m_Fader.SetColor(fadeColor);

		float fStartTime = Time.realtimeSinceStartup;
		float fTimeAccu = 0.0f;
		while (fTimeAccu< duration)
		{
			m_Fader.SetColor(new Color(fadeColor.r, fadeColor.g, fadeColor.b, 1.0f - fTimeAccu/duration));
			
			fTimeAccu = Time.realtimeSinceStartup - fStartTime;
			yield return null;
		}
		
		m_Fader.SetColor(new Color(fadeColor.r, fadeColor.g, fadeColor.b,0.0f));
		m_Fader.renderer.enabled = false;
		m_bIsFading = false;
        yield return null;
    }

    // Fade Scene out to a color
    public IEnumerator FadeOut(float duration, Color fadeColor)
    {
		m_bIsFading = true;
        m_Fader.renderer.enabled = true; 
        m_Fader.SetColor(new Color(fadeColor.r, fadeColor.g, fadeColor.b, 0.0f));

		float fStartTime = Time.realtimeSinceStartup;
		float fTimeAccu = 0.0f;
        while (fTimeAccu < duration)
		{
            m_Fader.SetColor(new Color(fadeColor.r, fadeColor.g, fadeColor.b, fTimeAccu/duration));
			
			fTimeAccu = Time.realtimeSinceStartup - fStartTime;
			yield return null;
		}
		
        m_Fader.SetColor(new Color(fadeColor.r, fadeColor.g, fadeColor.b, 1.0f));
		m_bIsFading = false;
		

        yield return null;
    }
    #endregion
	
	private enum StateGoals
	{
		RANK1 = 1,
		RANK2,
		RANK3,
	};
	
	#region GFX
	/// <summary>
	/// Enables the sprite and any child SpriteText matching gfx and disables the others;
	/// GFX_SpriteArray needs at least Count (two) entries.
	/// </summary>
	public void ShowGFX(GFX gfx)
	{
		if (GFX_SpriteArray != null)
		{
			for (int i = 0; i < (int)GFX.Count; ++i)
			{
				bool bVisible = (gfx == (GFX)i);
				
				GFX_SpriteArray[i].renderer.enabled = bVisible;
				SpriteText text = GFX_SpriteArray[i].GetComponentInChildren<SpriteText>();
				if (text != null)
				{
					text.renderer.enabled = bVisible;
				}
			}
		}
	}
	
	public void HideGFX()
	{
		ShowGFX(GFX.Count);
	}

	/// <summary>
	/// False for a null array or an out-of-range value such as Count; otherwise the renderer state
	/// left by ShowGFX.
	/// </summary>
	public bool IsGFXShowed(GFX gfx)
	{
		if(GFX_SpriteArray != null)
		{
			if((int)gfx >= 0 && (int)gfx < (int)GFX.Count)
			{
				return GFX_SpriteArray[(int)gfx].renderer.enabled;
			}
		}
		
		return false;
	}
	#endregion
	
    //Optimization :
    //The text are updated less often because it is one the most process time
    //consumming operation
    //
    //Ideally, it should reflect the power of the platform (iphone vs iphone4?)
    //
    //Also, it should balance the updates among frame, in order not to have all
    //the UI update at once
	protected enum TextUpdatePart
	{
		SCORE_UPDATE,
		MISSILES_UPDATE,
		DISTANCE_BOSS_UPDATE,
		SPEED_UPDATE,
		FLIGHT_TIME_UPDATE,
		DAMAGES_UPDATE,
		nTextUpdateCount
	}
}
