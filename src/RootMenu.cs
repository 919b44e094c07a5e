/*
 * Runs the main menu scene: it sets up cars, logo and layout, plays the intro, and moves between
 * menus. Start blacks out the screen, builds one menu car per asset and waits for save data. It
 * then launches Starter, which fades in, plays the logo animation and may ask for a player name or
 * a rating. Coroutines such as Transition, IntroCarCamera, CameraTurnAroundCar and
 * ChangeCarCameraInGarage write a shared camera pose, and LateUpdate applies that pose to the car
 * camera each frame. m_nCurrentFocus records the shown menu, and button callbacks refuse to act
 * while IsTransitionning is true.
 */
using System;
using System.Collections;
using UnityEngine;
public class RootMenu : MonoBehaviour
{
	#region Inspector
	/// <summary>
	/// Indexed by MenuType values; Starter, Transition and the button callbacks all use the
	/// MenuType cast as the array index.
	/// </summary>
	public Menu[] m_MenuArray;
	public MoneyBar m_MoneyBar;
	public StarBar m_StarBar;
	public PlayerTitleBar m_PlayerTitleBar;
	public GameObject m_bkgObj;
	public GameObject m_decorObj;
	#endregion
	
	#region Private Properties
	private GameContext m_context;
	/// <summary>
	/// Index into m_MenuArray of the menu shown. It changes only when Transition finishes, apart
	/// from the splash path in Starter. Negative values mean no menu, and every use guards them
	/// with "&gt;= 0".
	/// </summary>
	private int m_nCurrentFocus;
	/// <summary>
	/// True for the whole run of a Transition coroutine. IsTransitionning and
	/// UpdateCarRotationByUSer read it to block input.
	/// </summary>
	private bool m_bTransitionning;
	/// <summary>
	/// Cleared at the start of every Update. Dragging the camera is blocked only in frames where it
	/// is set again before LateUpdate runs.
	/// </summary>
	public bool m_bMovingSlider;

	public BottomBar m_BottomBar;
	public BuyPopup m_BuyPopup;
	public RecordsPopup m_RecordPopup;

	#region Bumper
	public Transform m_CarLocation;
	public Transform m_Bumper;
	/// <summary>
	/// One child transform per BumperElements value, in enum order, filled by name lookup in Start.
	/// </summary>
	private Transform[] m_bumperElementArray;
	/// <summary>
	/// Bumper position captured in Start, which is the on-screen pose. Hiding adds
	/// m_v3BumperHidePos to it, scaled by the transition progress.
	/// </summary>
	private Vector3 m_v3BumperVisiblePos;
	public float m_fTransitionDuration = 1f;
	public float bumperAngle = 4f ;
	
	private Vector3 m_v3BumperHidePos = new Vector3(0, 50, 10);
	/// <summary>
	/// When set, BumperAnimation snaps each logo piece to its final place and skips its sounds and
	/// pauses. BumperTransition stops moving the bumper. Transition sets it whenever it moves the
	/// bumper.
	/// </summary>
	private bool m_bBumperTransitionAborted;
	#endregion
	
	#region Fader
	public PackedSprite m_Fader;
	public bool m_bIsFading;
	#endregion
	
	#region Cars Screen
	//Start Cam variables
	private Vector3 m_v3StartCamPos = new Vector3(0, 5, -50);

	//Car Cam variables
	public GameObject[] m_PlayerCars;
	public GameObject[] m_goPartnerLogoArray;
	public Transform m_Socle;
	public Transform m_decorTr;
	public Transform m_ExtraRot;
	public Transform iPhoneQuit;

	/// <summary>
	/// Base camera pose written by the coroutines. LateUpdate copies it to m_carCameraTr every
	/// frame, so a drag offset never builds up in it.
	/// </summary>
	private Vector3 m_v3CarCameraPos = Vector3.zero;
	private Quaternion m_qCarCameraRot = Quaternion.identity;

	// User Input
	Vector3 m_v3UserFirstTouchPos = Vector3.zero;
	Vector3 m_v3UserTouchDeltaPos = Vector3.zero;
	#endregion
	#endregion
	
	#region Optim
	private FPS m_fps;
	private bool m_bIsInitDone;
	#endregion

	#region Camera and Menu Management
	public Camera m_carCamera;
	public Transform m_carCameraTr;
	/// <summary>
	/// Camera targets. The first entries are indexed by MenuType, ComputeCamPosIndex gives the
	/// garage entries, and the last entry is the world map view.
	/// </summary>
	public Transform[] m_carCamPosArray;
	public Camera m_guiCamera;
	public Transform m_optionLeftMenuTr;

	public Transform m_playerPanelTr;
	public SpriteText m_playerNameText;
	public SpriteText m_playerPointsText;
	public SpriteText m_playerStarCountText;

	#endregion
	
	#region Player
	private FF_FlyingCar m_flyingCar;
	/// <summary>
	/// Brake light id saved before the heart cheat switches it on, so the next use of the cheat
	/// restores it.
	/// </summary>
	int m_nLastBrakeLights;
	#endregion

	public SpriteText m_versionText;
	private WorldMap m_worldmap;

	public GameObject[] m_iOSDisableObjArray;
	
	public Light m_carPointLight;

	float fPrevX;
	public int nCurrentFocus
	{
		get { return m_nCurrentFocus; }
	}
	
	/// <summary>
	/// Runs as a coroutine so it can wait for save data. The order matters: car unlock states and
	/// player info are read only after IsSaveDataLoaded returns true, and m_bIsInitDone is set last
	/// so Update does nothing until then.
	/// </summary>
	private IEnumerator Start ()
	{
		#region Fader Init
		if (m_Fader != null)
		{
			// The fader starts opaque black so nothing shows until Starter calls FadeIn.
			m_Fader.renderer.enabled = true;
			m_Fader.SetColor(Color.black);
		}
		#endregion
		
		// destroy partner logo if not in limited version
		if (!GameContext.LIMITED_VERSION && m_goPartnerLogoArray != null) // null in custom editor
		{
			foreach (GameObject go in m_goPartnerLogoArray)
			{
				Destroy(go);
			}
		}
		
		m_context = GameSingleton.Instance.context;
		
		#region Bumper Init
		if (m_Bumper != null)
		{
			// Looks up each bumper child by its scene name. Each one starts hidden, and
			// BumperAnimation reveals them in order.
			int nBumperElementCount = (int)BumperElements.__MAX__;
			m_bumperElementArray = new Transform[nBumperElementCount];

			Transform childTr = null;
			for (int i = 0; i < nBumperElementCount; ++i)
			{
				switch ((BumperElements)i)
				{
					case BumperElements.FIRE: childTr = m_Bumper.Find("BumperFire"); break;
					case BumperElements.FORGET: childTr = m_Bumper.Find("BumperForget"); break;
					case BumperElements.AND: childTr = m_Bumper.Find("BumperAnd"); break;
					case BumperElements.TITLE_ON: childTr = m_Bumper.Find("BumperFireForgetOn"); break;
					case BumperElements.SUB_OFF: childTr = m_Bumper.Find("BumperSubtitle"); break;
					case BumperElements.SUB_ON: childTr = m_Bumper.Find("BumperSubtitleOn"); break;
					default: Debug.LogError("Child Bumber Element Not Found !!! Elem " + i); break;
				}
				childTr.renderer.enabled = false;
				m_bumperElementArray[i] = childTr;
			}
		}
		#endregion
		
		#region Version Init
		if (m_versionText != null)
		{
			m_versionText.Text = GameContext.VERSION;
			m_versionText.gameObject.active = false;
		}
		#endregion

		m_worldmap = (WorldMap)FindObjectOfType(typeof(WorldMap));

		#region Camera Init
		if (GameContext.MOBILE_VERSION && m_carPointLight != null)
		{
			m_carPointLight.intensity = 2;
		}
		
		if (m_carCamera != null)
		{
			m_carCameraTr = m_carCamera.transform;
			m_v3CarCameraPos = m_v3StartCamPos;
			m_qCarCameraRot = Quaternion.identity;
		}
		#endregion
		
		#region Bottom Bar Init
		if(m_MoneyBar != null)
		{
			m_MoneyBar.gameObject.SetActiveRecursively(false);
		}
		if (m_StarBar != null)
		{
			m_StarBar.gameObject.SetActiveRecursively(false);
		}
		if (m_PlayerTitleBar != null)
		{
			m_PlayerTitleBar.gameObject.SetActiveRecursively(false);
		}
		#endregion

		#region Wait loading
		// Polls once per frame until the save data is ready.
		while (!m_context.IsSaveDataLoaded())
		{
			yield return new WaitForEndOfFrame();
		}
		#endregion
		
		#region Player
		UpdatePlayerInfos();
		#endregion
		
		#region FPS
		if (GameContext.SHOW_FPS)
		{
			m_fps = gameObject.AddComponent<FPS>();
		}
		#endregion
		
		#region Iphone button Quit
		if (GameContext.MOBILE_VERSION && iPhoneQuit != null)
		{
			iPhoneQuit.gameObject.SetActiveRecursively(false);
		}
		#endregion
		
		Time.timeScale = 1f;
		
		AssetHolder ah = AssetHolder.get();
		
		#region Cars Init
		int nCarCount = ah.GetCarCount();
		int nCurrentCar = m_context.selectedCar;
		m_PlayerCars = new GameObject[nCarCount];
		for(int i = 0; i < nCarCount; ++i)
		{
			// Each menu car is parented under m_CarLocation. Switching cars later only toggles
			// which of these instances is active.
			m_PlayerCars[i] = GameContext.Instantiate(AssetHolder.get().GetMenu_Car(i), m_CarLocation.position, m_CarLocation.rotation) as GameObject;
			m_PlayerCars[i].transform.parent = m_CarLocation;
			
			#region Wire frame
			// Locked cars get a WireFrame component on every child that has a MeshRenderer.
			if (!m_context.IsCarUnlocked(i)) {
				MeshRenderer[] allRenderer = m_PlayerCars[i].GetComponentsInChildren<MeshRenderer>();
				foreach (MeshRenderer rd in allRenderer) {
					rd.gameObject.AddComponent<WireFrame>();
				}
			}
			#endregion
			
			#region Custom
			lwCar_Custom custom = m_PlayerCars[i].GetComponent<lwCar_Custom>();
			if (custom != null)
			{
				custom.UpdateMaterials(null);
				custom.UpdateCustom();
			}
			#endregion
			if (GameContext.LOW_PLATFORM || GameContext.IPAD3_PLATFORM)
			{
				Light[] lightArray = m_PlayerCars[i].GetComponentsInChildren<Light>();
				foreach (Light light in lightArray)
				{
					light.enabled = false;
				}
			}

			if (nCurrentCar != i)
			{
				m_PlayerCars[i].SetActiveRecursively(false);
			}
			else
			{
				// Only the car selected at startup supplies m_flyingCar. Garage flying therefore
				// always drives that car, even when the selection changes later.
				m_flyingCar = m_PlayerCars[i].GetComponent<FF_FlyingCar>();
			}
		}
		#endregion
		
		#region Delegates
		// Registered here and removed in OnDestroy, so the context never keeps a callback into a
		// destroyed menu.
		m_context.m_cheatCodes.AddCheatCodeCbk(OnCheatCode);
		#endregion
		
		// Taken after init; Starter and Transition offset the bumper from this position.
		m_v3BumperVisiblePos = m_Bumper.position;
		
		#region Decor Optimisation
		if (m_decorTr != null)
		{
			MaterialModifier.InitDictionary();
			
			Shader lowShader = Shader.Find("iPhone/Diffuse");
			Shader specularShader = Shader.Find("Specular");
			Shader mobileShader = Shader.Find("Mobile/Diffuse");
			Shader diffuseShader = Shader.Find("Diffuse");
			
			// Specular and diffuse decor materials are first switched to the low shader, so the
			// Optimise pass below then sees every one of them on lowShader. The dictionary calls
			// bracket this work.
			MaterialModifier.ReplaceMaterialShader(m_decorTr, specularShader, lowShader);
			MaterialModifier.ReplaceMaterialShader(m_decorTr, diffuseShader, lowShader); // For android
			MaterialModifier.OptimiseMaterialShader(m_decorTr, lowShader, mobileShader, Color.white);
			
			MaterialModifier.DestroyDictionary();
		}
		#endregion
		
		/* -- INIT ENDED -- */
		
		StartCoroutine(Starter());
		m_bIsInitDone = true;
	}
	
	void OnDestroy()
	{
		m_context.m_cheatCodes.RemoveCheatCodeCbk(OnCheatCode);
	}
	/// <summary>
	/// Each cheat toggles a state, so sending the same code twice undoes it. Example for the brake
	/// lights: id 3 is saved and HEART is set; the next call finds HEART and restores 3.
	/// </summary>
	void OnCheatCode(int nCode)
	{
		switch ((CheatCodeType)nCode)
		{
			case CheatCodeType.UNLOCK_ALL:
				m_context.m_bUnlockCheat = !m_context.m_bUnlockCheat;
				m_BottomBar.UpdateButtons();
				break;
			case CheatCodeType.HEART_BRAKELIGHTS: 
				int nCurrentBrakeLights = m_context.GetCurrentCarBrakeLightsId();
			if (nCurrentBrakeLights != (int)BrakeLightsId.HEART)
			{
				m_nLastBrakeLights = m_context.GetCurrentCarBrakeLightsId();
				m_context.SetCurrentCarBrakeLightsId((int)BrakeLightsId.HEART);
			}
			else
			{
				m_context.SetCurrentCarBrakeLightsId(m_nLastBrakeLights);
			}
			m_PlayerCars[m_context.selectedCar].GetComponent<lwCar_Custom>().UpdateCustom();
			break;
			// Toggles background and decor, then picks the camera clear flags (Depth when the
			// background is active, Skybox otherwise). It then destroys the decor and clears the
			// reference, so the light and car cheats below, which test m_decorObj, have no effect
			// afterwards.
			case CheatCodeType.MENU_BKG: 
				if (m_bkgObj != null && m_decorObj != null)
			{
				m_bkgObj.SetActiveRecursively(!m_bkgObj.active);
				m_decorObj.SetActiveRecursively(!m_decorObj.active);
				m_carCamera.clearFlags = m_bkgObj.active ? CameraClearFlags.Depth : CameraClearFlags.Skybox;
				Destroy(m_decorObj);
				m_decorObj = null;
			}
			break;
			case CheatCodeType.MENU_LIGHT0 :
				if (m_decorObj != null)
			{
				Transform light = m_decorObj.transform.Find("Lights/Light");
				if (light != null)
				{
					light.gameObject.active = !light.gameObject.active;
				}
			}
			break;
			case CheatCodeType.MENU_LIGHT1 :
				if (m_decorObj != null)
			{
				Transform light = m_decorObj.transform.Find("Lights/WorldMapLight");
				if (light != null)
				{
					light.gameObject.active = !light.gameObject.active;
				}
			}
			break;
			case CheatCodeType.MENU_CAR :
				if (m_decorObj != null)
			{
				GameObject car = m_PlayerCars[m_context.selectedCar];
				if (car != null)
				{
					car.SetActiveRecursively(!car.active);
				}
			}
			break;
			case CheatCodeType.MENU_FOG :
				if (m_iOSDisableObjArray != null)
			{
				foreach (GameObject go in m_iOSDisableObjArray)
				{
					go.SetActiveRecursively(!go.active);
				}
			}
			break;
			case CheatCodeType.VERSION :
				if (m_versionText != null)
			{
				m_versionText.gameObject.active = !m_versionText.gameObject.active;
			}
			break;
			case CheatCodeType.SHOW_FPS :
				if (m_fps == null && GameContext.SHOW_FPS)
			{
				m_fps = gameObject.AddComponent<FPS>();
			}
			break;
		}
	}
	
	/// <summary>
	/// Callback from the name popup. An empty entry leaves the name unchanged, but the validate
	/// sound plays either way.
	/// </summary>
	private void OnPlayerNameValidated()
	{
		string sText = PlayerNameTextField.GetInstance().m_textField.text;
		if (!string.IsNullOrEmpty(sText))
		{
			m_context.ValidatePlayerName();
			m_context.SetPlayerName(sText);
			UpdatePlayerInfos();
		}
		m_context.PlayOneShotSFX(SFX.Validate);
	}
	
	/// <summary>
	/// Intro sequence run once Start has finished. It has two paths. Coming back to a race menu
	/// skips the intro; the normal path plays the camera intro and the logo and may open the name
	/// and rating popups.
	/// </summary>
	private IEnumerator Starter()
	{
		if(m_context.m_bIsFirstStartMenu)
		{
			m_context.m_bIsFirstStartMenu = false;
			m_Bumper.position = m_v3BumperVisiblePos;
		}
		yield return null;
		
		// Adapt layout on iPhone and iPad
		float fRadiusFactor = 1f;
		if (m_guiCamera != null)
		{
			// Scales layout with screen shape. Example: aspect 4/3 with full rect height gives
			// 4/3*0.75*1 = 1; aspect 16/9 gives 1.333, which pushes menus further out.
			fRadiusFactor = m_guiCamera.aspect * 0.75f * m_guiCamera.rect.height;
		}
		
		Vector3 v3NewPos = transform.localPosition;
		v3NewPos.x *= fRadiusFactor;
		transform.localPosition = v3NewPos;
		
		if (m_optionLeftMenuTr != null)
		{
			v3NewPos = m_optionLeftMenuTr.localPosition;
			v3NewPos.z *= fRadiusFactor;
			if (GameContext.MOBILE_VERSION)
			{
				v3NewPos.y -= 0.3f;
			}
			m_optionLeftMenuTr.localPosition = v3NewPos;
		}
		
		int nMenuCount = m_MenuArray.Length;
		for (int i = 0; i < nMenuCount; ++i)
		{
			// On the return-to-race path every menu starts hidden and disabled; otherwise only
			// menu 0 is shown.
			bool bActiveMenu = (m_context.m_bGetToCorrectRaceMenu) ? false : i == 0;
			Menu menu = m_MenuArray[i];
			menu.InitDelegate(this);
			menu.SetAlpha(bActiveMenu ? 1 : 0);
			menu.ToggleControlState(bActiveMenu);
			menu.ApplyCommonEffects();
		}
		
		// splash
		if (m_context.m_bGetToCorrectRaceMenu)
		{
			// Places the camera on menu 0's target and hides the bumper, player panel and menu 0,
			// so the later transitions start from the hidden pose.
			m_v3CarCameraPos = m_carCamPosArray[0].localPosition;
			m_qCarCameraRot = m_carCamPosArray[0].localRotation;
			
			m_Bumper.position = m_v3BumperVisiblePos + m_v3BumperHidePos;
			m_playerPanelTr.localPosition = Vector3.right * -25;
			m_MenuArray[0].transform.localPosition = Vector3.right * 5;
			
			// Sets focus to -2, which the ">= 0" guards in Transition skip, so no outgoing menu is
			// faded or moved.
			m_nCurrentFocus = -1 - 1;
			
			yield return StartCoroutine(FadeIn(1f, Color.black));
			
			StartTransition(-1);
			switch (m_context.raceMode)
			{
				case RaceMode.FreeRun:
					break;
				case RaceMode.Multi:
					break;
				default:
				StartTransition((int)MenuType.Solo);
				break;
			}
			
			m_context.m_bGetToCorrectRaceMenu = false;
			// Makes BumperAnimation lay the logo out at once, with no sound or delay.
			m_bBumperTransitionAborted = true;
			yield return StartCoroutine(BumperAnimation());
		}
		else
		{
			StartTransition((int)MenuType.Solo);
			
			bool bIsPlayerNameNotValidated = !m_context.IsPlayerNameValidated();
			bool bShowRatePopup = m_context.m_bShowRatePopup && GameContext.IPHONE_VERSION && !GameContext.IPHONE4_PLATFORM;
			// Menu 0 buttons stay disabled while the name or rating popup may still appear, and
			// are enabled again after both are done.
			if (bIsPlayerNameNotValidated || bShowRatePopup)
			{
				foreach (UIButton btn in m_MenuArray[0].m_ButtonArray)
				{
					btn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
				}
			}
			
			yield return StartCoroutine(FadeIn(1f, Color.black));
			
			// Started by name so Transition can stop it with StopCoroutine("IntroCarCamera").
			StartCoroutine("IntroCarCamera", m_v3StartCamPos);
			yield return StartCoroutine(BumperAnimation());
			
			if (bIsPlayerNameNotValidated)
			{
				yield return new WaitForSeconds(1f);
				yield return StartCoroutine(ChoosePlayerName());
			}
			
			if (bShowRatePopup)
			{
				yield return StartCoroutine(m_BuyPopup.ShowRate());
				if (m_BuyPopup.m_bResponse)
				{
					TallariaSDKBinding.OpenAppStorePage(GameContext.IPHONE_PLATFORM ? GameContext.IPHONE_APPID : GameContext.IPAD_APPID);
				}
				m_context.m_bShowRatePopup = false;
			}
			
			if (bIsPlayerNameNotValidated || bShowRatePopup)
			{
				foreach (UIButton btn in m_MenuArray[0].m_ButtonArray)
				{
					btn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
				}
			}
		}
	}
	
	/// <summary>
	/// Uses real time, so the fade also runs when Time.timeScale is 0. Alpha is 1 -
	/// elapsed/duration; with duration 1, alpha is about 0.5 after half a second. The last step
	/// forces alpha 0 and hides the fader. Without a fader it returns at once.
	/// </summary>
	public IEnumerator FadeIn(float duration, Color fadeColor)
	{
		if (m_Fader != null)
		{
			m_bIsFading = true;
			
			m_Fader.renderer.enabled = true;
			m_Fader.SetColor(fadeColor);
			float fStartTime = Time.realtimeSinceStartup;
			float fTimeAccu = 0;
			while (fTimeAccu < duration)
			{
				m_Fader.SetColor(new Color(fadeColor.r, fadeColor.g, fadeColor.b, 1 - fTimeAccu / duration));
				fTimeAccu = Time.realtimeSinceStartup - fStartTime;
				yield return null;
			}
			m_Fader.SetColor(new Color(fadeColor.r, fadeColor.g, fadeColor.b, 0f));
			m_Fader.renderer.enabled = false;
			
			m_bIsFading = false;
			yield return null;
		}
	}
	
	/// <summary>
	/// Mirror of FadeIn, with alpha rising as elapsed/duration and ending at 1. The fader is left
	/// visible and opaque.
	/// </summary>
	public IEnumerator FadeOut(float duration, Color fadeColor)
	{
		m_bIsFading = true;
		
		m_Fader.renderer.enabled = true;
		m_Fader.SetColor(new Color(fadeColor.r, fadeColor.g, fadeColor.b, 0f));
		float fStartTime = Time.realtimeSinceStartup;
		float fTimeAccu = 0;
		while (fTimeAccu < duration)
		{
			m_Fader.SetColor(new Color(fadeColor.r, fadeColor.g, fadeColor.b, fTimeAccu / duration));
			fTimeAccu = Time.realtimeSinceStartup - fStartTime;
			yield return null;
		}
		m_Fader.SetColor(new Color(fadeColor.r, fadeColor.g, fadeColor.b, 1f));
		
		m_bIsFading = false;
		yield return null;
	}
	
	/// <summary>
	/// Waits for m_bIsInitDone, because m_worldmap, m_fps and the cars are set up in Start.
	/// </summary>
	void Update ()
	{
		if (!m_bIsInitDone)
		{
			return;
		}
		m_bMovingSlider = false;
		
		// Back Key
		if (Input.GetButtonDown("Back") && !IsTransitionning())
		{
			// Back is routed to the first handler that applies: world map, then controls popup,
			// then buy popup. If none applies, it simulates a press on every visible button whose
			// name contains "Back", across all menus.
			if (m_nCurrentFocus == (int)MenuType.World && m_worldmap != null)
			{
				m_worldmap.ReturnToMenuSolo();
			}
			else if (FF_ControlsPopup.IsPopupOpened())
			{
				FF_ControlsPopup.GetInstance().OnValidation();
			}
			else if (m_BuyPopup != null && m_BuyPopup.IsPopupOpened)
			{
				m_BuyPopup.Cancel(null);
			}
			else
			{
				for (int i = 0; i < m_MenuArray.Length; ++i)
				{
					UIButton[] btnArray = m_MenuArray[i].m_ButtonArray;
					foreach (UIButton btn in btnArray)
					{
						if (btn.name.Contains("Back") && btn.renderer.enabled)
						{
							// Builds a fake pointer event with the button's own trigger event, so
							// OnInput treats it as a real press.
							POINTER_INFO touch = new POINTER_INFO();
							touch.evt = btn.whenToInvoke;
							btn.OnInput(ref touch);
						}
					}
				}
			}
		}
		if (GameContext.SHOW_FPS)
		{
			int nMenuSolo = (int)MenuType.Solo;
			// While SHOW_FPS is on, the first Solo menu button shows the smoothed FPS with two
			// decimals.
			m_MenuArray[nMenuSolo].m_ButtonArray[0].Text = m_fps.smoothFps.ToString("f2");
			m_MenuArray[nMenuSolo].m_ButtonArray[0].gameObject.SetActiveRecursively(true);
		}
	}
	
	/// <summary>
	/// Runs after the coroutines have updated the base pose this frame. The pose is reapplied
	/// before the drag offset, so the offset is always measured from the base pose.
	/// </summary>
	void LateUpdate()
	{
		// car user rotation, done in late update to be smooth
		if (m_carCameraTr != null)
		{
			m_carCameraTr.localPosition = m_v3CarCameraPos;
			m_carCameraTr.localRotation = m_qCarCameraRot;

			UpdateCarRotationByUSer();
		}
	}
	
	/// <summary>
	/// Dragging moves the camera off the base pose while it keeps looking at a point 5 units ahead.
	/// A full screen width of drag moves it 2 units along the camera's left; for example, 480 px on
	/// a 960 px wide screen gives 1 unit.
	/// </summary>
	private void UpdateCarRotationByUSer()
	{
		// User Input
		bool bCanUseUserTouch = m_nCurrentFocus != (int)MenuType.World && !m_bTransitionning && !m_bMovingSlider;
		if (Input.GetMouseButtonDown(0) && bCanUseUserTouch)
		{
			m_v3UserFirstTouchPos = Input.mousePosition;
		}
		else if (Input.GetMouseButton(0) && bCanUseUserTouch)
		{
			if (m_v3UserFirstTouchPos != Vector3.zero)
			{
				m_v3UserTouchDeltaPos = Input.mousePosition - m_v3UserFirstTouchPos;
			}
		}
		else
		{
			m_v3UserFirstTouchPos = Vector3.zero;
			
			// After release the offset eases back toward zero at a rate of about 10 per second. It
			// snaps to zero once its squared size falls under 0.1, which ends the adjustment.
			m_v3UserTouchDeltaPos = Vector3.Lerp(m_v3UserTouchDeltaPos, Vector3.zero, Time.deltaTime * 10);
			if (m_v3UserTouchDeltaPos.sqrMagnitude < 0.1f)
			{
				m_v3UserTouchDeltaPos = Vector3.zero;
			}
		}
		
		if (m_v3UserTouchDeltaPos != Vector3.zero)
		{
			Vector3 v3DirCamToCar = m_carCameraTr.forward * 5;
			Vector3 v3TargetCam = m_v3CarCameraPos + v3DirCamToCar;
			
			Vector3 v3NewDynPos = Vector3.zero;
			v3NewDynPos += m_carCameraTr.right * (-2 * m_v3UserTouchDeltaPos.x / Screen.width);
			v3NewDynPos += m_carCameraTr.up * (-2 * m_v3UserTouchDeltaPos.y / Screen.height);
			
			Vector3 v3NewPos = m_v3CarCameraPos + v3NewDynPos;
			// Keeps the camera at least 0.2 units above local y = 0.
			if (v3NewPos.y < 0.2f) // Do not close to the floor
			{
				v3NewPos.y = 0.2f;
			}
			
			m_carCameraTr.localPosition = v3NewPos;
			m_carCameraTr.LookAt(v3TargetCam, Vector3.up);
		}
	}
	
	/// <summary>
	/// Starts the menu change. The idle orbit is stopped first and restarted only when going back
	/// to Solo. Going to World also starts the camera move to the last (map) target.
	/// </summary>
	public void StartTransition(int nTransitionningTo)
	{
		StartCoroutine(Transition(nTransitionningTo));
		StopCoroutine("CameraTurnAroundCar");
	
		if (nTransitionningTo == (int)MenuType.Solo)
		{
			StartCoroutine("CameraTurnAroundCar");
		}
		else if (nTransitionningTo == (int)MenuType.World)
		{
			StartChangeCarCameraToMap();
		}
	}
	
	/// <summary>
	/// Moves from m_nCurrentFocus to the target menu with a cosine ease, 0.5 - cos(r*pi)/2: r =
	/// 0.25 gives about 0.146 and r = 0.5 gives 0.5. Each phase takes m_fTransitionDuration
	/// seconds. When leaving World the field of view first widens from 15 to 35; when entering
	/// World it narrows from 35 to 15 after the main move.
	/// </summary>
	protected IEnumerator Transition(int nTransitionningTo)
	{
		if (nTransitionningTo == m_nCurrentFocus && m_nCurrentFocus != (int)MenuType.Solo)
		{
			Debug.LogError("trying to transition from "+ m_nCurrentFocus +" to "+ nTransitionningTo);
		}
		
		StopCoroutine("IntroCarCamera");
		
		m_bTransitionning = true;
		float fTransitionRatio = 0f;
		
		/*------ Worldmap transition IN ------*/
		bool bIsTransitionedToWorldmap = nTransitionningTo != m_nCurrentFocus && nTransitionningTo == (int)MenuType.World;
		if (m_worldmap != null && m_worldmap.m_textLine != null)
		{
			m_worldmap.m_textLine.SetVisible(bIsTransitionedToWorldmap);
		}
		
		if (nTransitionningTo != m_nCurrentFocus && m_nCurrentFocus == (int)MenuType.World)
		{
			while (fTransitionRatio < 1f)
			{
				// Update transition ratio
				fTransitionRatio = Mathf.Clamp01(fTransitionRatio + Time.deltaTime / m_fTransitionDuration);
				float fLerpParam = 0.5f - Mathf.Cos(fTransitionRatio * Mathf.PI) * 0.5f;
				
				if (m_carCamera != null)
				{
					m_carCamera.fov = Mathf.Lerp(15, 35, fLerpParam);
				}
				yield return null;
			}
		}
		
		/*------ Transition ------*/
		fTransitionRatio = 0f;
		Vector3 v3StartPosition = m_v3CarCameraPos;
		Quaternion qStartRotation = m_qCarCameraRot;
		
		// A negative target has no camera target, so the camera stays put and only the outgoing
		// menu fades out.
		Transform endTr = (nTransitionningTo >= 0) ? m_carCamPosArray[nTransitionningTo] : null;
		
		while (fTransitionRatio < 1f)
		{
			// Update transition ratio
			fTransitionRatio = Mathf.Clamp01(fTransitionRatio + Time.deltaTime / m_fTransitionDuration);
			float fLerpParam = 0.5f - Mathf.Cos(fTransitionRatio * Mathf.PI) * 0.5f;
			float fInvLerpParam = 1.0f - fLerpParam;

			// update menu alphas
			if (m_nCurrentFocus >= 0)
			{
				m_MenuArray[m_nCurrentFocus].SetAlpha(fInvLerpParam);
			}
			if (nTransitionningTo >= 0)
			{
				m_MenuArray[nTransitionningTo].SetAlpha(fLerpParam);
			}
			// panel menus
			if (m_nCurrentFocus >= 0)
			{
				// The outgoing menu slides from x = 0 to 5 while the incoming one slides from 5 to
				// 0, in step with the alpha crossfade.
				m_MenuArray[m_nCurrentFocus].transform.localPosition = Vector3.right * (fLerpParam * 5);
			}
			if (nTransitionningTo >= 0)
			{
				m_MenuArray[nTransitionningTo].transform.localPosition = Vector3.right * (fInvLerpParam * 5);
			}
			
			if (m_playerPanelTr != null)
			{
				if (nTransitionningTo == (int)MenuType.Solo)
				{
					// The player panel is at x = 0 when shown and at x = -25 when hidden. It
					// slides in when going to Solo and out when leaving Solo.
					m_playerPanelTr.localPosition = Vector3.right * (fInvLerpParam * -25);
				}
				else if (m_nCurrentFocus == (int)MenuType.Solo && m_nCurrentFocus != nTransitionningTo)
				{
					m_playerPanelTr.localPosition = Vector3.right * (fLerpParam * -25);
				}
			}
			
			// car and camera related
			if (m_nCurrentFocus != nTransitionningTo && endTr != null)
			{
				m_v3CarCameraPos = Vector3.Lerp(v3StartPosition, endTr.localPosition, fLerpParam);
				m_qCarCameraRot = Quaternion.Lerp(qStartRotation, endTr.localRotation, fLerpParam);
			}
			
			// player
			if (m_flyingCar != null)
			{
				// Called every frame of the transition: the car flies only when the target is the
				// garage.
				if (nTransitionningTo == (int)MenuType.Garage)
				{
					m_flyingCar.StartFlying();
				}
				else
				{
					m_flyingCar.StopFlying();
				}
			}
			
			// bumper
			if (m_Bumper != null && nTransitionningTo != m_nCurrentFocus)
			{
				if (nTransitionningTo == (int)MenuType.Solo)
				{
					// The bumper drops in (offset shrinks from full to zero) when going to Solo
					// and rises out when leaving Solo.
					m_Bumper.position = m_v3BumperVisiblePos + m_v3BumperHidePos * fInvLerpParam;
				}
				else if (m_nCurrentFocus == (int)MenuType.Solo)
				{
					m_Bumper.position = m_v3BumperVisiblePos + m_v3BumperHidePos * fLerpParam;
				}
				m_bBumperTransitionAborted = true;
			}
			yield return null;
		}
		
		/*------ Worldmap transition OUT ------*/
		if (bIsTransitionedToWorldmap)
		{
			fTransitionRatio = 0f;
			while (fTransitionRatio < 1f)
			{
				// Update transition ratio
				fTransitionRatio = Mathf.Clamp01(fTransitionRatio + Time.deltaTime / m_fTransitionDuration);
				float fLerpParam = 0.5f - Mathf.Cos(fTransitionRatio * Mathf.PI) * 0.5f;
				
				if (m_carCamera != null)
				{
					m_carCamera.fov = Mathf.Lerp(35, 15, fLerpParam);
				}
				yield return null;
			}
		}
		
		// The new focus is recorded only after all movement ends, and only then are the target
		// menu's controls enabled.
		m_nCurrentFocus = nTransitionningTo;
		if (m_nCurrentFocus >= 0)
		{
			m_MenuArray[m_nCurrentFocus].ToggleControlState(true);
		}
		m_bTransitionning = false;
		
	}
	
	/// <summary>
	/// Eases the bumper between two positions over m_fTransitionDuration. It stops early, leaving
	/// the bumper mid-way, once m_bBumperTransitionAborted is set.
	/// </summary>
	protected IEnumerator BumperTransition(Vector3 v3StartPosition, Vector3 v3EndPosition)
	{
		float fTransitionRatio = 0f;
		while (fTransitionRatio < 1f && !m_bBumperTransitionAborted)
		{
			// Update transition ratio
			fTransitionRatio = Mathf.Clamp01(fTransitionRatio + Time.deltaTime / m_fTransitionDuration);
			float fLerpParam = 0.5f - Mathf.Cos(fTransitionRatio * Mathf.PI) * 0.5f;
			
			// car and camera related
			m_Bumper.position = Vector3.Lerp(v3StartPosition, v3EndPosition, fLerpParam);
			yield return null;
		}
	}
	
	/// <summary>
	/// Logo intro in steps. FIRE slides in from 50 units right over 0.5 s, then FORGET from the
	/// left and behind, then AND from behind over 0.2 s. After that the title swaps to TITLE_ON
	/// with a bounce and the subtitle neon runs. Each slide starts from its piece's current
	/// localPosition plus an offset.
	/// </summary>
	protected IEnumerator BumperAnimation()
	{
		// disable all elements
		for (int i = 0; i < (int)BumperElements.__MAX__; ++i)
		{
			m_bumperElementArray[i].renderer.enabled = false;
		}
		
		Transform currentTr = m_bumperElementArray[(int)BumperElements.FIRE];
		Vector3 v3InitialPos = currentTr.localPosition;
		Vector3 v3StartPos = v3InitialPos + Vector3.right * 50;
		currentTr.localPosition = v3StartPos;
		currentTr.renderer.enabled = true;
		if (!m_bBumperTransitionAborted)
		{
			m_context.PlayOneShotSFX(SFX.LogoFlight);
		}
		
		float fTransitionDuration = 0.5f;
		float fTransitionRatio = 0f;
		while (fTransitionRatio < 1f && !m_bBumperTransitionAborted)
		{
			// Update transition ratio
			fTransitionRatio = Mathf.Clamp01(fTransitionRatio + Time.deltaTime / fTransitionDuration);
			float fLerpParam = 0.5f - Mathf.Cos(fTransitionRatio * Mathf.PI) * 0.5f;

			currentTr.localPosition = Vector3.Lerp(v3StartPos, v3InitialPos, fLerpParam);
			yield return null;
		}
		// When aborted the loop may have stopped part way, so the piece is put at its resting
		// place.
		if (m_bBumperTransitionAborted)
		{
			currentTr.localPosition = v3InitialPos;
		}

		if (!m_bBumperTransitionAborted)
		{
			yield return new WaitForSeconds(0.5f);
		}
		
		currentTr = m_bumperElementArray[(int)BumperElements.FORGET];
		v3InitialPos = currentTr.localPosition;
		v3StartPos = v3InitialPos + Vector3.left * 50 +  Vector3.back * 10;
		currentTr.localPosition = v3StartPos;
		currentTr.renderer.enabled = true;
		if (!m_bBumperTransitionAborted)
		{
			m_context.PlayOneShotSFX(SFX.LogoFlight);
		}
		
		fTransitionRatio = 0f;
		while (fTransitionRatio < 1f && !m_bBumperTransitionAborted)
		{
			// Update transition ratio
			fTransitionRatio = Mathf.Clamp01(fTransitionRatio + Time.deltaTime / fTransitionDuration);
			float fLerpParam = 0.5f - Mathf.Cos(fTransitionRatio * Mathf.PI) * 0.5f;

			currentTr.localPosition = Vector3.Lerp(v3StartPos, v3InitialPos, fLerpParam);
			yield return null;
		}
		if (m_bBumperTransitionAborted)
		{
			currentTr.localPosition = v3InitialPos;
		}
		
		if (!m_bBumperTransitionAborted)
		{
			yield return new WaitForSeconds(0.5f);
		}
		
		// AND
		currentTr = m_bumperElementArray[(int)BumperElements.AND];
		v3InitialPos = currentTr.localPosition;
		v3StartPos = v3InitialPos + Vector3.back * 50;
		currentTr.localPosition = v3StartPos;
		currentTr.renderer.enabled = true;
		if (!m_bBumperTransitionAborted)
		{
			m_context.PlayOneShotSFX(SFX.LogoFlight);
		}
		
		fTransitionDuration = 0.2f;
		fTransitionRatio = 0f;
		while (fTransitionRatio < 1f && !m_bBumperTransitionAborted)
		{
			// Update transition ratio
			fTransitionRatio = Mathf.Clamp01(fTransitionRatio + Time.deltaTime / fTransitionDuration);
			float fLerpParam = 0.5f - Mathf.Cos(fTransitionRatio * Mathf.PI) * 0.5f;

			currentTr.localPosition = Vector3.Lerp(v3StartPos, v3InitialPos, fLerpParam);
			yield return null;
		}
		if (m_bBumperTransitionAborted)
		{
			currentTr.localPosition = v3InitialPos;
		}
		
		// Switch to fire forget on
		m_bumperElementArray[(int)BumperElements.TITLE_ON].renderer.enabled = true;
		m_bumperElementArray[(int)BumperElements.FIRE].renderer.enabled = false;
		m_bumperElementArray[(int)BumperElements.FORGET].renderer.enabled = false;
		if (!m_bBumperTransitionAborted)
		{
			m_context.PlayOneShotSFX(SFX.LogoCrash);
		}
		
		v3StartPos = m_bumperElementArray[(int)BumperElements.TITLE_ON].localPosition;
		fTransitionRatio = 0f;
		while (fTransitionRatio < 1f && !m_bBumperTransitionAborted)
		{
			// Update transition ratio
			fTransitionRatio = Mathf.Clamp01(fTransitionRatio + Time.deltaTime / fTransitionDuration);
			// Decaying spring: sin(2*pi*r)*(1-r) times 10 units. It starts and ends at zero, and
			// at r = 0.25 the offset is 0.75*10 = 7.5 units forward.
			float fSpringParam = Mathf.Sin(fTransitionRatio * Mathf.PI * 2) * (1 - fTransitionRatio);

			m_bumperElementArray[(int)BumperElements.TITLE_ON].localPosition = v3StartPos + Vector3.forward * (fSpringParam * 10);
			yield return null;
		}
		m_bumperElementArray[(int)BumperElements.TITLE_ON].localPosition = v3StartPos;
		
		if (!m_bBumperTransitionAborted)
		{
			yield return new WaitForSeconds(0.5f);
		}
		
		// Subtitles On
		m_bumperElementArray[(int)BumperElements.SUB_OFF].renderer.enabled = true;
		m_bumperElementArray[(int)BumperElements.SUB_ON].renderer.enabled = true;
		yield return StartCoroutine(BumperShowNeon());
	}
	
	/// <summary>
	/// Neon flicker for the subtitle. The lit sprite stays invisible for 0.2 s, then flickers with
	/// random alpha from 0.1 to 1 every frame for 1 s. It then settles at solid white and hides the
	/// unlit copy. Without a PackedSprite the unlit copy stays shown.
	/// </summary>
	public IEnumerator BumperShowNeon()
	{
		PackedSprite sprite = m_bumperElementArray[(int)BumperElements.SUB_ON].GetComponent<PackedSprite>();
		if (sprite != null)
		{
			Color c = Color.white;
			bool bShowNeon = false;
			float fTime = 0f;
			float fNextTime = 0.2f;
			
			if (!m_bBumperTransitionAborted)
			{
				m_context.PlaySFX(SFX.ChangeCar);
			}
			while (true)
			{
				c.a = bShowNeon ? UnityEngine.Random.Range(0.1f, 1f) : 0;
				sprite.SetColor(c);
				
				fTime += Time.deltaTime;
				if (fTime > fNextTime)
				{
					if (bShowNeon)
					{
						break;
					}
					bShowNeon = !bShowNeon;
					fNextTime = 1;
					fTime = 0;
				}
				yield return null;
			}
			
			sprite.SetColor(Color.white);
			m_bumperElementArray[(int)BumperElements.SUB_OFF].renderer.enabled = false;
		}
	}
	
	/// <summary>
	/// Eases the camera from the given start to the Solo target. The rotation starts from identity,
	/// not from the current rotation.
	/// </summary>
	public IEnumerator IntroCarCamera(Vector3 v3StartPos)
	{
		Transform targetTr = m_carCamPosArray[(int)MenuType.Solo];
		float fTransitionRatio = 0f;
		while (fTransitionRatio < 1f)
		{
			// Update transition ratio
			fTransitionRatio = Mathf.Clamp01(fTransitionRatio + Time.deltaTime / m_fTransitionDuration);
			float fLerpParam = 0.5f - Mathf.Cos(fTransitionRatio * Mathf.PI) * 0.5f;

			m_v3CarCameraPos = Vector3.Lerp(v3StartPos, targetTr.localPosition, fLerpParam);
			m_qCarCameraRot = Quaternion.Lerp(Quaternion.identity, targetTr.localRotation, fLerpParam);
			yield return null;
		}
	}

	/// <summary>
	/// Opens the name popup only when no name has been validated. OnPlayerNameValidated receives
	/// the result, and this coroutine waits until the popup closes.
	/// </summary>
	public IEnumerator ChoosePlayerName()
	{
		if (!m_context.IsPlayerNameValidated())
		{
			PlayerNameTextField popup = PlayerNameTextField.OpenPopup();
			if (popup != null)
			{
				popup.transform.position = new Vector3(-200, 2000, 25);
				popup.transform.localScale =  Vector3.one * 3.84f;
				
				popup.m_titleText.Text = lwLangManager.GetInstance().GetString("str_mnu_new_pseudo");
				popup.m_messageText.Text = lwLangManager.GetInstance().GetString("str_mnu_enter_name");
				
				string sPlayerName = m_context.GetPlayerName();
				popup.m_textField.Text = sPlayerName;
				popup.SetPlayerNameCallBack(OnPlayerNameValidated);
				
				if (!GameContext.MOBILE_VERSION)
				{
					// Keyboard focus is given to the text field only on non-mobile builds.
					UIManager.instance.FocusObject = popup.m_textField;
				}
			}
			
			while (PlayerNameTextField.IsPopupOpened())
			{
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Idle orbit around a point 5 units ahead of the camera. Yaw swings sin(t*0.2)*5 degrees
	/// either way. Runs until stopped by name in StartTransition.
	/// </summary>
	public IEnumerator CameraTurnAroundCar()
	{
		yield return new WaitForSeconds(3);
		
		Vector3 v3DirCamToCar = m_qCarCameraRot * Vector3.forward * 5;
		Vector3 v3TargetCam = m_v3CarCameraPos + v3DirCamToCar;
		
		Vector3 v3NewDir = v3DirCamToCar;
		float fTime = 0;
		float fTimeApplied = 0;
		while (true)
		{
			v3NewDir = Quaternion.Euler(0, Mathf.Sin(fTimeApplied * 0.2f) * 5 ,0) * v3DirCamToCar;
			
			m_v3CarCameraPos = v3TargetCam - v3NewDir;
			m_qCarCameraRot.SetLookRotation(v3TargetCam - m_v3CarCameraPos);
			
			fTime += Time.deltaTime;
			fTimeApplied = fTime;
			// Eases in the orbit clock: below 0.5 s it uses fTime squared, and after that fTime -
			// 0.25. Both give 0.25 at 0.5 s, so there is no jump; for example, 0.4 s gives 0.16
			// and 1 s gives 0.75.
			if (fTimeApplied < 0.5f)
			{
				fTimeApplied = fTimeApplied * fTime;
			}
			else
			{
				fTimeApplied -= 0.25f;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Maps a garage selection to a camera index. Category -1 gives 3, category 2 gives 8, category
	/// 0 with upgrade 1 gives 10, and category 0 with upgrade -1 gives 6.
	/// </summary>
	public int ComputeCamPosIndex(int nNumCategory, int nNumUpgrade)
	{
		int nIndex = 3; // default garage cam
		if (nNumCategory > -1)
		{
			nIndex = 6 + nNumCategory;
		}
		if (nNumCategory == 0 && nNumUpgrade > -1)
		{
			nIndex = 9 + nNumUpgrade;
		}
		return nIndex;
	}
	
	/// <summary>
	/// Started by name so StopCoroutine can cancel an earlier move. The start pose is taken before
	/// the optional wait, which is one transition long when the focus is World.
	/// </summary>
	public IEnumerator ChangeCarCameraInGarage(int nIndex)
	{
		Transform targetTr = m_carCamPosArray[nIndex];
		
		Vector3 v3StartPosition = m_v3CarCameraPos;
		Quaternion qStartRotation = m_qCarCameraRot;
		
		if (m_nCurrentFocus == (int)MenuType.World)
		{
			yield return new WaitForSeconds(m_fTransitionDuration);
		}
		
		float fTransitionRatio = 0f;
		
		while (fTransitionRatio < 1f)
		{
			// Update transition ratio
			fTransitionRatio = Mathf.Clamp01(fTransitionRatio + Time.deltaTime / m_fTransitionDuration);
			float fLerpParam = 0.5f - Mathf.Cos(fTransitionRatio * Mathf.PI) * 0.5f;

			m_v3CarCameraPos = Vector3.Lerp(v3StartPosition, targetTr.localPosition, fLerpParam);
			m_qCarCameraRot = Quaternion.Lerp(qStartRotation, targetTr.localRotation, fLerpParam);
			yield return null;
		}
	}
	public void StartChangeCarCameraInGarage(CAMERAVIEW view)
	{
		StartChangeCarCameraInGarage((int)view, -1);
	}
	public void StartChangeCarCameraInGarage(int nNumCategory, int nNumUpgrade)
	{
		// Stops any running camera move first, so two moves never write the pose at once.
		StopCoroutine("ChangeCarCameraInGarage");
		StartCoroutine("ChangeCarCameraInGarage", ComputeCamPosIndex(nNumCategory, nNumUpgrade));
	}
	
	public void StartChangeCarCameraToMap()
	{
		StopCoroutine("ChangeCarCameraInGarage");
		StartCoroutine("ChangeCarCameraInGarage", m_carCamPosArray.Length - 1);
	}

	/// <summary>
	/// Also true while the bottom bar is animating. Callbacks check this to ignore clicks during
	/// any movement.
	/// </summary>
	public bool IsTransitionning()
	{
		return m_bTransitionning || m_BottomBar.isTransitionning();
	}
	
	public bool IsRootMenuTransitionning()
	{
		return m_bTransitionning;
	}

	public IEnumerator UpdateStarCountBar()
	{
		yield return StartCoroutine(m_StarBar.Show());
	}

	/// <summary>
	/// Leaving multiplayer tears down network data and resets the mode to FreeRun before the
	/// transition check, so this happens even when the click is then ignored.
	/// </summary>
	public void CarClicked()
	{
		if (m_context.raceMode == RaceMode.Multi)
		{
			m_context.DestroyConcurrentData();
			m_context.DestroyNetworkObject();
			m_context.raceMode = RaceMode.FreeRun;
		}

		if (IsTransitionning())
		{
			Debug.LogWarning("Already Transitioning CarClicked");
			return;
		}
		
		if (m_nCurrentFocus >= 0)
		{
			// Disables the current menu's buttons before moving; Transition enables the new menu's
			// buttons when it ends.
			m_MenuArray[m_nCurrentFocus].ToggleControlState(false);
		}

		m_context.PlayOneShotSFX(SFX.Validate);

		if (m_BottomBar.m_bIsVisible)
		{
			m_BottomBar.SetVisible(false);
		}

		StartTransition((int)MenuType.Garage);
	}

	public void GarageClicked(IUIObject obj)
	{
		CarClicked();
	}
	
	public void QuitGame(IUIObject obj)
	{
		m_context.PlaySFX(SFX.Validate);
		StartCoroutine(ConfirmQuit());
	}

	public void ReinitClicked()
	{
		StartCoroutine(StartConfirmReinit());
	}
	/// <summary>
	/// After a confirmed reset every cached view is refreshed from the new context state: option
	/// sliders, records, player info, world map, the selected car and the bottom bar.
	/// </summary>
	public IEnumerator StartConfirmReinit()
	{
		yield return StartCoroutine(m_BuyPopup.ConfirmReinit());
		if (m_BuyPopup.m_bResponse)
		{
			m_context.Reinitialize();

			m_MenuArray[(int)MenuType.Option].UpdateVolumeSliders();
			m_MenuArray[(int)MenuType.Option].UpdateToggleFlightUpDown();
			m_RecordPopup.UpdateValues();
			
			UpdatePlayerInfos();
			
			if (m_worldmap != null)
			{
				m_worldmap.ResetWorldMap();
			}
			m_PlayerCars[m_context.selectedCar].GetComponent<lwCar_Custom>().UpdateCustom();
			m_PlayerCars[m_context.selectedCar].GetComponent<lwCar_Upgrades>().UpdateUpgrades();
			
			m_BottomBar.UpdateButtons();

			yield return StartCoroutine(m_BuyPopup.ReinitOk());
		}
	}
	public IEnumerator ConfirmQuit()
	{
		yield return StartCoroutine(m_BuyPopup.ConfirmQuit());
		if (m_BuyPopup.m_bResponse)
		{
			Application.Quit();
		}
	}
	/// <summary>
	/// If the wait popup reports a response, the multiplayer data and network object are dropped.
	/// </summary>
	public IEnumerator StartWaitingForOtherPlayer(UDPConnection udp)
	{
		yield return StartCoroutine(m_BuyPopup.WaitForOtherPlayer());
		if (m_BuyPopup.m_bResponded)
		{
			m_context.DestroyConcurrentData();
			m_context.DestroyNetworkObject();
		}
	}
	#region Solo Menu Callbacks
	public void PlayClicked(IUIObject obj)
	{
		if (IsTransitionning())
		{
			Debug.LogWarning("Already Transitioning PlayClicked");
			return;
		}
		if (m_nCurrentFocus >= 0)
		{
			m_MenuArray[m_nCurrentFocus].ToggleControlState(false);
		}
		StartTransition((int)MenuType.Play);
	}
	
	public void MultiClicked(IUIObject obj)
	{
		if (IsTransitionning())
		{
			Debug.LogWarning("Already Transitioning MultiClicked");
			return;
		}
		if (m_nCurrentFocus >= 0)
		{
			m_MenuArray[m_nCurrentFocus].ToggleControlState(false);
		}
		StartTransition((int)MenuType.MultiSolo);
	}

	public void JoinClicked(IUIObject obj)
	{
		return;
	}

	public void HostClicked(IUIObject obj)
	{
		if (IsTransitionning())
		{
			Debug.LogWarning("Already Transitioning HostClicked");
			return;
		}

		StartTransition((int) MenuType.World);
	}
	
	public void RecordsClicked(IUIObject obj)
	{
		if (IsTransitionning())
		{
			Debug.LogWarning("Already Transitioning OptionClicked");
			return;
		}

		if (m_nCurrentFocus >= 0)
		{
			m_MenuArray[m_nCurrentFocus].ToggleControlState(false);
		}
		StartTransition((int)MenuType.Record);
		if (m_RecordPopup != null)
		{
			m_RecordPopup.SetEnabled(true);
		}
	}
	
	public void OptionClicked(IUIObject obj)

	{
		if (IsTransitionning())
		{
			Debug.LogWarning("Already Transitioning OptionClicked");
			return;
		}

		if (m_nCurrentFocus >= 0)
		{
			m_MenuArray[m_nCurrentFocus].ToggleControlState(false);
		}
		StartTransition((int)MenuType.Option);
	}
	#endregion
	
	#region Play Menu Callbacks

	public void SoloClicked(IUIObject obj)
	{
		if (IsTransitionning())
		{
			Debug.LogWarning("Already Transitioning SoloClicked");
			return;
		}
		if (m_nCurrentFocus >= 0)
		{
			m_MenuArray[m_nCurrentFocus].ToggleControlState(false);
		}
		StartTransition((int)MenuType.World);
	}

	public void BackToTitleClicked(IUIObject obj)
	{
		if (IsTransitionning())
		{
			Debug.LogWarning("Already Transitioning BackToTitleClicked");
			return;
		}
		// if garage, check if the car is unlocked
		if (m_nCurrentFocus == (int)MenuType.Garage)
		{
			// check if current car is unlocked
			int nCurrentCarNumber = m_context.selectedCar;

			// if not, select last car unlocked before entering main menu
			if (!m_context.IsCarUnlocked(nCurrentCarNumber))
			{
				int nLastCarUnlocked = AssetHolder.get().GetCarCount() - 1;
				
				while (!m_context.IsCarUnlocked(nLastCarUnlocked))
				{
					--nLastCarUnlocked;
				}
				
				m_PlayerCars[nCurrentCarNumber].SetActiveRecursively(false);
				m_context.selectedCar = nLastCarUnlocked;
				m_PlayerCars[nLastCarUnlocked].SetActiveRecursively(true);
			}
		}

		if (m_BottomBar != null)
		{
			m_BottomBar.SetVisible(false);			
		}

		if (m_nCurrentFocus >= 0)
		{
			m_MenuArray[m_nCurrentFocus].ToggleControlState(false);
		}
		StartTransition((int)MenuType.Solo);
		
		if (m_RecordPopup != null)
		{
			m_RecordPopup.SetEnabled(false);
		}
	}
	
	public void BackToSoloClicked(IUIObject obj)
	{
		if (IsTransitionning())
		{
			Debug.LogWarning("Already Transitioning BackToSoloClicked");
			return;
		}

		if (m_nCurrentFocus >= 0)
		{
			m_MenuArray[m_nCurrentFocus].ToggleControlState(false);
		}

		StartTransition((int)MenuType.Play);
	}

	#endregion
	/// <summary>
	/// Multiplayer creates the network object from Resources, parents it to the context and hosts,
	/// with no scene load here. Other modes fade to black, then load the Race scene.
	/// </summary>
	public IEnumerator StartRace()
	{

		if (m_context.raceMode == RaceMode.Multi)
		{
			GameObject netPrefab = (GameObject) Resources.Load("Network/UDPNetwork");

			if (netPrefab != null)
			{
				m_context.NetworkPrefabInstance = GameContext.Instantiate(netPrefab) as GameObject;
				m_context.NetworkPrefabInstance.transform.parent = m_context.transform;
				UDPConnection udp = m_context.NetworkPrefabInstance.GetComponent<UDPConnection>();
				if (udp != null)
				{
					udp.Host();				
				}
				m_context.netRcpMsg = m_context.NetworkPrefabInstance.GetComponent<NetRcpMsg>();
			}
		}
		else
		{
			yield return StartCoroutine(FadeOut(1f, Color.black));
			m_context.Application_LoadLevel("Race");
		}

	}

	/// <summary>
	/// Refreshes the player panel texts from the context; for example, a star count of 12 shows as
	/// "x12".
	/// </summary>
	public void UpdatePlayerInfos()
	{
		if (m_playerNameText != null)
		{
			m_playerNameText.Text = m_context.GetPlayerName();
		}
		
		if (m_playerPointsText != null)
		{
			m_playerPointsText.Text = GameContext.ValToScore(m_context.GetPlayerTotalPoints());
		}
		
		if (m_playerStarCountText != null)
		{
			m_playerStarCountText.Text = "x" + m_context.GetPlayerStarCount().ToString();
		}
	}
}
