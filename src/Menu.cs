/*
 * Drives one menu screen. It waits for save data, lays out labelled buttons, binds buttons and
 * sliders from the inspector arrays to handlers by GameObject name, and forwards most clicks to
 * the RootMenu given in InitDelegate, playing a sound for each. InitDelegate must run before any
 * click, because m_RootMenu starts null and the click handlers use it unguarded. Visibility works
 * two ways: SetAlpha and ToggleRenderers change renderers and alpha at once, while
 * ToggleCreditsMode fades colours over time and blocks input for the credits roll.
 * m_bCreditsActive is shared by the credits handlers, the Back handler and the per-button flicker
 * coroutines, which stop touching colours while it is set.
 */
using UnityEngine;
using System.Collections;

public class Menu : MonoBehaviour
{
    public const float m_fScaleUpSpeed = 4.0f;
    public const float m_fScaleDownSpeed = 6.0f;
    public const float m_fScaleUpVal = 1.2f;
    public const float m_fScaleDownVal = 0.8f;

    /// <summary>
    /// Inspector-assigned controls walked by the show/hide, fade, input and binding loops; several
    /// loops dereference elements without a null check, so entries are expected to be non-null.
    /// </summary>
    public UIButton[] m_ButtonArray;
    public UISlider[] m_SliderArray;
    public PackedSprite[] m_SpriteArray;

    /// <summary>
    /// Set by InitDelegate; until then Update skips its slider work.
    /// </summary>
    private RootMenu m_RootMenu;
    /// <summary>
    /// Optional component; every use checks it first, so a menu without a CreditsScroller just
    /// shows no scrolling credits.
    /// </summary>
    private CreditsScroller m_creditsScroller;

	/// <summary>
	/// True from CreditsClicked until StopCredits; it halts the flicker in ShowButtonEffect and
	/// makes Back leave the credits instead of the screen.
	/// </summary>
	private bool m_bCreditsActive;
    /// <summary>
    /// When set, BackToTitleClicked clears it and reopens the solo menu instead of going to the
    /// title.
    /// </summary>
    private bool m_bFreeRunActive;

    /// <summary>
    /// Tells PlaceAllMenuBar that a previous call already reparented the scroll arrows, so they
    /// must be put back under their label before being placed again.
    /// </summary>
    private bool m_bIsAlreadyPlaced = false;
    private GameContext m_context;

    /// <summary>
    /// Seconds for a full credits fade; ToggleCreditsMode divides deltaTime by it, so 0.5 at 60 fps
    /// takes about 30 frames.
    /// </summary>
    private float m_fTransitionDuration = 0.5f;

    //For the button effect
    int m_nNumSfxSlider = -1;
    /// <summary>
    /// Extra width given to each labelled button in PlaceAllMenuBar to make room for its icon; half
    /// of it becomes the x offset, so 0.5 gives an offset of 0.25.
    /// </summary>
    public float m_fOffsetIcon = 0.5f;
    // Use this for initialization
    IEnumerator Start()
    {
        // Start runs as a coroutine: it polls once per frame until save data is loaded, then
        // yields two more frames before laying out the bars.
        m_context = GameSingleton.Instance.context;		
        m_creditsScroller = GetComponent<CreditsScroller>();

        while (!m_context.IsSaveDataLoaded())
        {
            yield return new WaitForEndOfFrame();
        }
        
        // for the BGM slider to refresh correctly
        yield return null;
        yield return null;

        // Placement reads each label's current text width to size the buttons.
        PlaceAllMenuBar();
    }


    //Just some render change for our need
    void ToggleRenderers(bool enabled)
    {

        // Renderers are switched rather than colours, so hidden controls stop drawing entirely.
        // For sliders every renderer in the hierarchy is switched as well, which covers the knob
        // and other parts.
        for (int i = 0; i < m_ButtonArray.Length; i++)
        {
            m_ButtonArray[i].renderer.enabled = enabled;
            if(m_ButtonArray[i].spriteText != null)
            {
                m_ButtonArray[i].spriteText.renderer.enabled = enabled;
            }
        }

        for (int i = 0; i < m_SliderArray.Length; i++)
        {
            if (m_SliderArray[i].spriteText != null)
            {
                m_SliderArray[i].spriteText.renderer.enabled = enabled;
            }
            m_SliderArray[i].renderer.enabled = enabled;

            Renderer[] renderers = m_SliderArray[i].GetComponentsInChildren<Renderer>();
            for (int j = 0; j < renderers.Length; j++)
            {
                renderers[j].enabled = enabled;
            }
        }
        for (int i = 0; i < m_SpriteArray.Length; i++)
        {
            m_SpriteArray[i].renderer.enabled = enabled;
            // Sprites may carry a child label named control_text, which follows the sprite's
            // state.
            if (m_SpriteArray[i].transform.FindChild("control_text") != null)
            {
                (m_SpriteArray[i].transform.FindChild("control_text").GetComponent<SpriteText>()).renderer.enabled = enabled;
            }
        }

        // Runs last, so the career scroller can adjust its own renderers after the loops above
        // have set them.
        CareerScroller cs = GetComponent<CareerScroller>();
        if (cs != null)
        {
            cs.UpdateRenderers();
        }
    }



    // Update is called once per frame
    void Update()
    {
        // Whenever any slider knob is in the ACTIVE state, Update flags the root menu as moving a
        // slider. While the SFX slider's knob is held, it plays the volume sound on every such
        // frame.
        if (m_RootMenu != null && m_SliderArray != null)
        {
            for (int nCount = m_SliderArray.Length, j = 0; j < nCount; j++)
            {
                UISlider slider = m_SliderArray[j];
                if (slider != null && slider.GetKnob() != null && slider.GetKnob().controlState == UIButton.CONTROL_STATE.ACTIVE)
                { 
                    // m_nNumSfxSlider stays -1 until InitDelegate finds slider_sfx, so no index
                    // matches before then.
                    if (j == m_nNumSfxSlider)
                    {
                        m_context.PlaySFX(SFX.Volume);
                    }
                    m_RootMenu.m_bMovingSlider = true;
                }
            }
        }
    }

    /// <summary>
    /// Never ends on its own: it polls once per frame and mirrors the button's state onto its child
    /// buttons only when that state changes. The coroutine must be stopped, or its host destroyed,
    /// to end it.
    /// </summary>
    public IEnumerator CheckStateChanges(UIButton btn)
    {
        UIButton.CONTROL_STATE prevState = btn.controlState;

        while (true)
        {
            if (btn.controlState != prevState)
            {
                ApplyCommonEffects(btn);
                prevState = btn.controlState;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Idle flicker. While the button's object is active and not disabled, it waits 5 to 10 s, then
    /// randomises alpha every frame for 0.5 to 0.8 s, then restores white.
    /// </summary>
    IEnumerator ShowButtonEffect(UIButton btn)
    {
        if (btn != null)
        {
            float fWaitDuration = 0.0f;
            float fTimer = 1.0f;
            float fTime = 0.0f;
            // Only alpha varies; the RGB stays white.
            Color color = Color.white;
            SpriteText text = btn.GetComponentInChildren<SpriteText>();
            // Activity is checked once per pass, so a button deactivated mid-wait is still
            // flickered once before the coroutine ends.
            while (btn.gameObject.active)
            {

                // For a disabled button the loop only yields a frame, so it keeps polling until
                // the button is enabled again.
                if (btn.controlState != UIButton.CONTROL_STATE.DISABLED)
                {
                    fWaitDuration = Random.Range(5.0f, 10.0f);
                    yield return new WaitForSeconds(fWaitDuration);

                    fTimer = Random.Range(0.5f, 0.8f);
                    fTime = 0.0f;

                    // Once credits start, the flicker stops early and the white restore below is
                    // skipped, leaving colour to the credits fade.
                    while (fTime < fTimer && !m_bCreditsActive)
                    {
                        color.a = Random.Range(0.1f, 1.0f);
                        btn.SetColor(color);
                        if (text != null)
                            text.SetColor(color);

                        fTime += Time.deltaTime;

                        yield return null;
                    }

                    if (!m_bCreditsActive)
                    {
                        btn.SetColor(Color.white);
                        if (text != null)
                            text.SetColor(Color.white);
                    }
                }

                yield return null;
            }
        }
    }

    /// <summary>
    /// Copies the button's state onto its direct child buttons. DISABLED, OVER and ACTIVE are
    /// mirrored as they are, and any other state sets the children to NORMAL; deeper descendants
    /// are not visited.
    /// </summary>
    public void ApplyCommonEffects(UIButton btn)
    {
        UIButton childBtn = null;
        switch (btn.controlState)
        {
            case UIButton.CONTROL_STATE.DISABLED:
                {
                    foreach (Transform child in btn.transform)
                    {
                        childBtn = child.GetComponent<UIButton>();
                        if (childBtn != null)
                        {
                            childBtn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
                        }
                    }
                    break;
                }
            case UIButton.CONTROL_STATE.OVER:
                {
                    foreach (Transform child in btn.transform)
                    {
                        childBtn = child.GetComponent<UIButton>();
                        if (childBtn != null)
                        {
                            childBtn.SetControlState(UIButton.CONTROL_STATE.OVER);
                        }
                    }
                    break;
                }
            case UIButton.CONTROL_STATE.ACTIVE:
                {
                    foreach (Transform child in btn.transform)
                    {
                        childBtn = child.GetComponent<UIButton>();
                        if (childBtn != null)
                        {
                            childBtn.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                        }
                    }
                    break;
                }
            default:
                {
                    foreach (Transform child in btn.transform)
                    {
                        childBtn = child.GetComponent<UIButton>();
                        if (childBtn != null)
                        {
                            childBtn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                        }
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Renderers go off exactly when alpha is 0 or less, then each control's alpha is set while its
    /// RGB is kept.
    /// </summary>
    public void SetAlpha(float alphaValue)
    {
        ToggleRenderers(alphaValue > 0.0f);

        for (int nCount = m_ButtonArray.Length, j = 0; j < nCount; j++)
        {
            // A button with a spriteText gets only its text faded, not its own sprite; sliders and
            // sprites fade both body and label.
            if (m_ButtonArray[j].spriteText != null)
            {
                Color color = m_ButtonArray[j].spriteText.Color;
                m_ButtonArray[j].spriteText.SetColor(new Color(color.r, color.g, color.b, alphaValue));
            }
            else
            {
                Color color = m_ButtonArray[j].Color;
                m_ButtonArray[j].SetColor(new Color(color.r, color.g, color.b, alphaValue));
            }
        }
        for (int nCount = m_SliderArray.Length, j = 0; j < nCount; j++)
        {
            Color color = m_SliderArray[j].Color;
            m_SliderArray[j].SetColor(new Color(color.r, color.g, color.b, alphaValue));
            if (m_SliderArray[j].spriteText != null)
            {
                color = m_SliderArray[j].spriteText.Color;
                m_SliderArray[j].spriteText.SetColor(new Color(color.r, color.g, color.b, alphaValue));
            }
        }
        for (int nCount = m_SpriteArray.Length, j = 0; j < nCount; j++)
        {
            Color color = m_SpriteArray[j].Color;
            m_SpriteArray[j].SetColor(new Color(color.r, color.g, color.b, alphaValue));
            if (m_SpriteArray[j].transform.FindChild("control_text") != null)
            {
                SpriteText label = m_SpriteArray[j].transform.FindChild("control_text").GetComponent<SpriteText>();
                color = label.Color;
                label.SetColor(new Color(color.r, color.g, color.b, alphaValue));
            }
        }
    }

    /// <summary>
    /// Re-mirrors every button's current state onto its children in one pass.
    /// </summary>
    public void ApplyCommonEffects()
    {

        for (int nCount = m_ButtonArray.Length, j = 0; j < nCount; j++)
        {
            ApplyCommonEffects(m_ButtonArray[j]);
        }
    }

    /// <summary>
    /// Input is switched through colliders: each button's own, each slider's own, and the one
    /// GetComponentInChildren returns, which may be the slider's own or a child's such as the knob.
    /// Sliders also get controlIsEnabled.
    /// </summary>
    public void ToggleControlState(bool bEnabled)
    {

        for (int nCount = m_ButtonArray.Length, j = 0; j < nCount; j++)
        {
            if (m_ButtonArray[j].collider != null)
            {
                m_ButtonArray[j].collider.enabled = bEnabled;
            }
        }

        foreach (UISlider slider in m_SliderArray)
        {
            slider.controlIsEnabled = bEnabled;
            if (slider.collider != null)
            {
                slider.collider.enabled = bEnabled;
            }
			
			Collider col = slider.GetComponentInChildren<Collider>();
			if(col != null)
			{
				col.enabled = bEnabled;
			}
        }

        // Only when enabling, and after all colliders are on, the career scroller re-applies its
        // own arrow rule so it has the last word.
        if (bEnabled)
        {
            CareerScroller careerScroller = GetComponent<CareerScroller>();
            if (careerScroller != null)
            {
                careerScroller.EnsureArrowCoherency();
            }
        }
    }

    /// <summary>
    /// Handlers are bound by GameObject name. A button whose name matches no case falls to default
    /// and gets no handler. Every button in the array also gets a ShowButtonEffect coroutine.
    /// </summary>
    public void InitDelegate(RootMenu root)
    {
        m_RootMenu = root;

        for (int nCount = m_ButtonArray.Length, j = 0; j < nCount; j++)
        {
            UIButton btn = m_ButtonArray[j];
            
            // Started before the switch, so even the Multi button hidden below gets a flicker
            // coroutine, which ends on a later pass once it sees the object inactive.
            StartCoroutine(ShowButtonEffect(btn));
            switch (btn.name)
            {
                case "1_Play":
                    btn.SetValueChangedDelegate(PlayClicked);
                    break;
                case "Multi":
                    if (GameContext.NET_USE_MULTIPLAYERS)
                    {
                        btn.SetValueChangedDelegate(MultiClicked);
                    }
                    else
                    {
                        // Without multiplayer support, the Multi button and all its children are
                        // deactivated instead of bound.
                        btn.gameObject.SetActiveRecursively(false);
                    }
                    break;
                case "Join":
                    btn.SetValueChangedDelegate(JoinClicked);
                    break;
                case "Host":
                    btn.SetValueChangedDelegate(HostClicked);
                    break;
                // BackRecords and BackTitle share one handler, which itself chooses between
                // credits, solo and title.
                case "BackRecords":
                    btn.SetValueChangedDelegate(BackToTitleClicked);
                    break;
                case "BackTitle":
                    btn.SetValueChangedDelegate(BackToTitleClicked);
                    break;
                case "BackSolo":
                    btn.SetValueChangedDelegate(BackToSoloClicked);
                    break;
                case "Solo":
                    btn.SetValueChangedDelegate(SoloClicked);
                    break;
                case "2_Records":
                    btn.SetValueChangedDelegate(RecordsClicked);
                    break;
                case "4_Options":
                    btn.SetValueChangedDelegate(OptionClicked);
                    break;
                //  --------  RECORDS BUTTONS ------------ //
                case "ScrollUp":
                    btn.SetValueChangedDelegate(ScrollUpClicked);
                    break;
                case "ScrollDown":
                    btn.SetValueChangedDelegate(ScrollDownClicked);
                    break;
                //  ---------------------------------------------  //
                //		Options BUTTONS		//
                case "Languages":
                    btn.SetValueChangedDelegate(LanguagesClicked);
                    break;
                case "Paintings":
                    btn.SetValueChangedDelegate(PaintingsClicked);
                    break;

                case "Stickers":
                    btn.SetValueChangedDelegate(StickersClicked);
                    break;

                case "Upgrades":
                    btn.SetValueChangedDelegate(UpgradesClicked);
                    break;

                //	---------- Player info BUTTONS -------------  //
                case "Pseudo":
                    btn.SetValueChangedDelegate(PseudoClicked);
                    break;
                case "Reinit":
                    btn.SetValueChangedDelegate(ReinitClicked);
                    break;
                case "Credits":
                    btn.SetValueChangedDelegate(CreditsClicked);
				    // StopCredits is also subscribed to the scroller's finish event, so credits
				    // end on their own as well as through Back. Each call to InitDelegate adds
				    // another subscription.
				    if(m_creditsScroller)
				    {
				        m_creditsScroller.CreditsFinishedEvent += StopCredits;
				    }
                    break;

                //  ------- Commands buttons ------------  //
                case "FlightUpDown":
					// On mobile this toggle drives the straight-horizon option, so its label
					// switches to that text ID and UpdateToggleButton reads IsStraightHorizon.
					if(GameContext.MOBILE_VERSION)
					{
						TranslationScript ts = btn.GetComponentInChildren<TranslationScript>();
						if(ts != null)
						{
		        			ts.TextID = "str_mnu_straightHorizon";
						}
					}
                    btn.SetValueChangedDelegate(FlightUpDownClicked);
                    PackedSprite sprite = btn.gameObject.GetComponentInChildren<PackedSprite>();
                    // Sets the On/Off sprite from the current setting right away.
                    UpdateToggleButton(sprite);
                    break;
                case "Controls":
					if(GameContext.MOBILE_VERSION)
					{
						// On mobile the button is disabled and, with all its children through
						// lwUtils.SetLayerRecursively, moved to the Ignore Raycast layer so it
						// cannot be clicked.
						btn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
						lwUtils.SetLayerRecursively(btn.transform, LayerMask.NameToLayer("Ignore Raycast"));
					}
					else
					{
                    	btn.SetValueChangedDelegate(ControlsClicked);
					}
                    break;
                //----Main Menu--------//
                case "3_Garage":
                    // Garage and Quit go straight to RootMenu, without the click sound the
                    // wrappers here play; Quit is left unbound on mobile.
                    btn.SetValueChangedDelegate(m_RootMenu.GarageClicked);
                    break;
                case "5_Quit":
		           	if(!GameContext.MOBILE_VERSION)
					 {
						btn.SetValueChangedDelegate(m_RootMenu.QuitGame);	
					}
                    break;

                // These names are listed but get no handler here.
                case "Cars":
                    break;
                case "BGM-Volume":
                    break;
                case "SFX-Volume":
                    break;
                //  --------- End Buttons --------------  //

                case "Cup-1":
                    break;
                case "Cup-2":
                    break;
                case "Cup-3":
                    break;
                default:
                    break;
            }
        }
        for (int nCount = m_SliderArray.Length, j = 0; j < nCount; j++)
        {
            UISlider slider = m_SliderArray[j];
            switch (slider.name)
            {
                case "slider_bgm":
                    slider.SetValueChangedDelegate(OnBgmVolumeChange);
                    // Each volume slider is bound, then set from the saved volume.
                    slider.Value = m_context.GetBgmVolume();
                    break;
                case "slider_sfx":
                    slider.SetValueChangedDelegate(OnSfxVolumeChange);
                    slider.Value = m_context.GetSfxVolume();
                    // Keeping the index lets Update find the SFX slider without comparing names
                    // every frame.
                    m_nNumSfxSlider = j;
                    break;
            }
        }
    }

    //just to fix the bug relative to BGM vs main menu
    public void UpdateVolumeSliders()
    {

        // Re-reads both volumes into the sliders without rebinding handlers.
        for (int nCount = m_SliderArray.Length, j = 0; j < nCount; j++)
        {
            UISlider slider = m_SliderArray[j];
            switch (slider.name)
            {
                // Update Sliders
                case "slider_bgm":
                    slider.Value = m_context.GetBgmVolume();
                    break;
                case "slider_sfx":
                    slider.Value = m_context.GetSfxVolume();
                    break;
            }
        }
    }

    /// <summary>
    /// Refreshes the On/Off sprite on every button named FlightUpDown, for when the setting changes
    /// outside a click.
    /// </summary>
    public void UpdateToggleFlightUpDown()
    {
        for (int nCount = m_ButtonArray.Length, j = 0; j < nCount; j++)
        {
            UIButton btn = m_ButtonArray[j];
            if (btn.name == "FlightUpDown")
            {
                PackedSprite sprite = btn.gameObject.GetComponentInChildren<PackedSprite>();
                UpdateToggleButton(sprite);
            }
        }
    }

    public void PlayClicked(IUIObject obj)
    {
        m_RootMenu.PlayClicked(obj);

        m_context.PlayOneShotSFX(SFX.Validate);
    }
    public void MultiClicked(IUIObject obj)
    {
        m_context.raceMode = RaceMode.Multi;
        m_RootMenu.MultiClicked(obj);
     
        m_context.PlayOneShotSFX(SFX.Validate);
    }
    public void JoinClicked(IUIObject obj)
    {
        m_RootMenu.JoinClicked(obj);
    
        m_context.PlayOneShotSFX(SFX.Validate);

        // On the first Join the UDPNetwork prefab is loaded from Resources, parented under the
        // game context, and its NetRcpMsg stored. Later Joins find netRcpMsg set and skip this
        // block.
        if (m_context.netRcpMsg == null)
        {
            GameObject netPrefab = (GameObject)Resources.Load("Network/UDPNetwork");
            if (netPrefab != null)
            {
                m_context.NetworkPrefabInstance = (GameObject)GameObject.Instantiate(netPrefab);
                m_context.NetworkPrefabInstance.transform.parent = m_context.transform;
                m_context.netRcpMsg = m_context.NetworkPrefabInstance.GetComponent<NetRcpMsg>();

                UDPConnection connection = m_context.NetworkPrefabInstance.GetComponent<UDPConnection>();

                // If the instance has a UDPConnection, it joins and the root menu's
                // wait-for-other-player coroutine runs on this component.
                if (connection != null)
                {
                    connection.Join();
                    StartCoroutine(m_RootMenu.StartWaitingForOtherPlayer(connection));
                }
            }
        }
    }
    public void HostClicked(IUIObject obj)
    {
        m_RootMenu.HostClicked(obj);
        
        m_context.PlayOneShotSFX(SFX.Validate);
    }

    //	--------   RECORDS Gestion -----  //
    public void RecordsClicked(IUIObject obj)
    {
        m_RootMenu.RecordsClicked(obj);
        m_context.PlayOneShotSFX(SFX.Validate);
    }

    //	-----   Option Gestion ----  //
    public void OptionClicked(IUIObject obj)
    {
        m_RootMenu.OptionClicked(obj);
        m_context.PlayOneShotSFX(SFX.Validate);
    }
    //	------ Records Scroll Gestion --------- //
    public void ScrollUpClicked(IUIObject obj)
    {
        // Requires a CareerScroller on this same GameObject.
        GetComponent<CareerScroller>().ScrollUp();
        m_context.PlayOneShotSFX(SFX.Validate);
    }

    public void ScrollDownClicked(IUIObject obj)
    {
        GetComponent<CareerScroller>().ScrollDown();
        m_context.PlayOneShotSFX(SFX.Validate);
    }
    //	---------- Options Gestion ---------//
    public void LanguagesClicked(IUIObject obj)
    {
        m_RootMenu.m_BottomBar.Setup(BarMode.Lang);
        m_context.PlayOneShotSFX(SFX.Validate);
    }

    public void PaintingsClicked(IUIObject obj)
    {
        // Setup returns whether the bar is now visible; the garage camera goes to the matching
        // view when it is and to NONE when it is not. Stickers and Upgrades below follow the same
        // pattern.
        bool visible = m_RootMenu.m_BottomBar.Setup(BarMode.BrakeLights);
        m_RootMenu.StartChangeCarCameraInGarage(visible?CAMERAVIEW.BRAKE_LIGHTS:CAMERAVIEW.NONE);
        m_context.PlayOneShotSFX(SFX.Validate);
    }

    public void StickersClicked(IUIObject obj)
    {
        bool visible = m_RootMenu.m_BottomBar.Setup(BarMode.Sticker);
        m_RootMenu.StartChangeCarCameraInGarage(visible ? CAMERAVIEW.STICKERS : CAMERAVIEW.NONE);
        m_context.PlayOneShotSFX(SFX.Validate);
    }

    public void UpgradesClicked(IUIObject obj)
    {
        bool visible = m_RootMenu.m_BottomBar.Setup(BarMode.Upgrade);
        m_RootMenu.StartChangeCarCameraInGarage(visible ? CAMERAVIEW.UPGRADE : CAMERAVIEW.NONE);
        m_context.PlayOneShotSFX(SFX.Validate);
    }

    //	---------- Player infos Gestion ------------ //
    public void PseudoClicked(IUIObject obj)
    {
		if(GameContext.MOBILE_VERSION)
		{
	        // On mobile the button is reset to NORMAL by hand first; obj is cast to UIButton, so
	        // only buttons may call this.
	        UIButton button = (UIButton)obj;
	        button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		}
        PlayerNameTextField popup = PlayerNameTextField.OpenPopup();
        if (popup != null)
        {
            // The popup gets a fixed world position and scale, and the field is pre-filled with
            // the current name. Keyboard focus is given only off mobile.
            popup.transform.position = new Vector3(-200f, 2000f, 25f);
            popup.transform.localScale = Vector3.one * 3.84f;
            
            popup.m_titleText.Text = lwLangManager.GetInstance().GetString("str_mnu_new_pseudo");
            popup.m_messageText.Text = lwLangManager.GetInstance().GetString("str_mnu_enter_name");

            string playerName = m_context.GetPlayerName();
            popup.m_textField.Text = playerName;

            popup.SetPlayerNameCallBack(OnPlayerNameValidated);
            
            if(!GameContext.MOBILE_VERSION)
            {
	            UIManager.instance.FocusObject = popup.m_textField;
			}
        }
        m_context.PlayOneShotSFX(SFX.Validate);
    }

    private void OnPlayerNameValidated()
    {
		// The name is read from the popup singleton. An empty or null name is ignored, but the
		// sound still plays. ValidatePlayerName runs before SetPlayerName, then the root menu
		// refreshes the shown info.
		string playerName = PlayerNameTextField.GetInstance().m_textField.text;
		if (!string.IsNullOrEmpty(playerName))
		{
		    m_context.ValidatePlayerName();
		    m_context.SetPlayerName(playerName); 
		    m_RootMenu.UpdatePlayerInfos();
		}
		
	    m_context.PlayOneShotSFX(SFX.Validate);
    }

    public void ReinitClicked(IUIObject obj)
    {
		if(GameContext.MOBILE_VERSION)
		{
	        UIButton button = (UIButton)obj;
	        button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		}
        m_RootMenu.ReinitClicked();
        m_context.PlayOneShotSFX(SFX.Validate);
    }

    public void CreditsClicked(IUIObject obj)
    {
        // The flag is set first so the flicker loops stop touching colours. Then the bottom bar is
        // hidden and the controls fade out with input off while the scroller runs.
        m_bCreditsActive = true;
        m_context.PlayOneShotSFX(SFX.Validate);

        m_RootMenu.m_BottomBar.SetVisible(false);
        StartCoroutine(ToggleCreditsMode(true));
		
		if(m_creditsScroller)
		{
			m_creditsScroller.StartScrolling();
		}
    }

    public void FlightUpDownClicked(IUIObject obj)
    {
		// Toggles the setting that matches the platform, then reads it back into the clicked
		// button's On/Off sprite.
		if(GameContext.MOBILE_VERSION)
		{
        	m_context.ToggleStraightHorizon();
		}
		else
		{	
			m_context.ToggleFlightUpDownInversed();
		}
        PackedSprite sprite = obj.gameObject.GetComponentInChildren<PackedSprite>();
                       
        UpdateToggleButton(sprite);
    }

    void UpdateToggleButton(PackedSprite sprite)
    {
        if (sprite != null)
        {
            // Desktop shows the inverted-flight setting and mobile the straight-horizon one; the
            // sprite needs animations named On and Off.
            bool bActive = m_context.IsFlightUpDownInversed();
			if(GameContext.MOBILE_VERSION)
			{
				bActive = m_context.IsStraightHorizon();
			}
			
			sprite.PlayAnim(bActive ? "On" : "Off");
        }
    }

    public void ControlsClicked(IUIObject obj)
    {
        FF_ControlsPopup.OpenPopup();

        FF_ControlsPopup popup = FF_ControlsPopup.GetInstance();
        // This works out to (-200, 2000, 0): the same x and y as the name popup, but z 0 instead
        // of 25.
        popup.transform.position = Vector3.up * 2000f + Vector3.left * 200f;
        popup.transform.localScale = Vector3.one * 3.84f;    

        m_context.PlayOneShotSFX(SFX.Validate);
    }

    public void SoloClicked(IUIObject obj)
    {
        m_context.raceMode = RaceMode.FreeRun;
        m_RootMenu.SoloClicked(obj);
        m_context.PlayOneShotSFX(SFX.Validate);
    }

    public void BackToSoloClicked(IUIObject obj)
    {
        m_context.PlayOneShotSFX(SFX.Back);

        // Leaving multiplayer resets raceMode to FreeRun after the root menu handles the click; in
        // any other mode it is left as it is.
        if (m_context.raceMode == RaceMode.Multi)
        {
            m_RootMenu.BackToSoloClicked(obj);
            m_context.raceMode = RaceMode.FreeRun;
        }
        else
        {
            m_RootMenu.BackToSoloClicked(obj);
        }
    }

    public void BackToTitleClicked(IUIObject obj)
    {
		// The free-run flag is checked before credits, so if both were set this press would leave
		// the credits running.
		if(m_bFreeRunActive)
		{
			// handle the specific case of coming back to solo
			m_bFreeRunActive = false;
			m_RootMenu.SoloClicked(obj);
		}
		else if(m_bCreditsActive)
		{
			// handle the specific case of leaving the credits; StopCredits plays the Back sound
			StopCredits();
			return;
		}
		else
		{
        	m_RootMenu.BackToTitleClicked(obj);
		}

        m_context.PlayOneShotSFX(SFX.Back);
    }

    private void StopCredits()
    {
        // Clears the flag, fades the controls back in, and re-enables input once both the fade and
        // any root-menu transition have finished, then stops scrolling. It runs from Back and from
        // the scroller's finish event.
        m_bCreditsActive = false;
        StartCoroutine(ToggleCreditsMode(false));
        m_context.PlayOneShotSFX(SFX.Back);
		if(m_creditsScroller)
		{
			m_creditsScroller.StopScrolling();
		}
    }

    private IEnumerator ToggleCreditsMode(bool bActive)
    {
		// Input is off for the whole fade in both directions. Only the fade back in turns it on
		// again, and only after the root menu stops transitioning.
		ToggleControlState(false);

        // Hide buttons if credits mode is true
        float fTransitionRatio = 0.0f;
		Color prevColor;
        
        while (fTransitionRatio < 1.0f)
        {
			// The ratio rises by deltaTime/duration each frame; at 60 fps and 0.5 s each step adds
			// about 0.033. Clamp01 makes the last step exactly 1.
			fTransitionRatio = Mathf.Clamp01(fTransitionRatio + Time.deltaTime / m_fTransitionDuration);
			// Fading out (bActive) takes alpha from 1 down to 0, and fading in from 0 up to 1.
			float alphaValue = bActive ? 1.0f - fTransitionRatio : fTransitionRatio;
			
			// fade in/out all buttons
	        foreach (UIButton button in m_ButtonArray)
	        {
				// Buttons without a spriteText are not faded here at all.
				if(button && button.spriteText)
				{
					prevColor = button.Color;
					button.Color = new Color(prevColor.r, prevColor.g, prevColor.b, alphaValue);
				    prevColor = button.spriteText.Color;
					button.spriteText.Color = new Color(prevColor.r, prevColor.g, prevColor.b, alphaValue);
				}
	        }
			foreach (UISlider slider in m_SliderArray)
			{
				if(slider)
				{
					prevColor = slider.Color;
					slider.Color = new Color(prevColor.r, prevColor.g, prevColor.b, alphaValue);
				}
			}
			foreach (PackedSprite sprite in m_SpriteArray)
			{
				if(sprite)
				{
					prevColor = sprite.Color;
					sprite.Color = new Color(prevColor.r, prevColor.g, prevColor.b, alphaValue);
				}
			}

            yield return null;
        }

        // Afterwards the labels are set through SetColor to exactly 0 or 1; bodies, sliders and
        // sprites already hold that value from the clamped last step.
        foreach (UIButton button in m_ButtonArray)
        {
			if(button.spriteText)
			{
					prevColor = button.spriteText.Color;
					button.spriteText.SetColor(new Color(prevColor.r, prevColor.g, prevColor.b, (bActive ? 0.0f : 1.0f)));
			}
        }
        
        if (m_RootMenu.IsTransitionning())
        {
            while (m_RootMenu.IsTransitionning())
            {
                yield return null;
            }
        }
        
        if (bActive)
        {
        }
        else
        {
			ToggleControlState(true);
        }
    }

    private void OnBgmVolumeChange(IUIObject obj)
    {
        // The value goes straight to the context; obj is cast to UISlider, so these handlers suit
        // only slider delegates.
        UISlider s = (UISlider)obj;
        m_context.SetMusicVolume(s.Value);
    }

    private void OnSfxVolumeChange(IUIObject obj)
    {
        UISlider s = (UISlider)obj;
        m_context.SetSfxVolume(s.Value);
    }

    public void PlaceAllMenuBar()
    {
        // Searches every UIButton in the scene, not just this menu's arrays, so other menus'
        // buttons are sized too.
        UIButton[] buttons = FindObjectsOfType(typeof(UIButton)) as UIButton[];
        SpriteText text = null;
        float fTextWidth = 0f;
        Vector3 localPos;
        // On a repeat call each arrow is first put back under its label, so measuring and
        // reparenting start again from the same hierarchy.
        if (m_bIsAlreadyPlaced)
        {
            foreach (UIButton b in buttons)
            {
                // Assumes three ancestors exist; the BuyPopup check looks at the
                // great-grandparent.
                if (b.name == "ScrollLeft" && b.transform.parent.FindChild("control_text") != null && b.transform.parent.parent.parent.name != "BuyPopup")
                {
                    text = b.transform.parent.FindChild("control_text").GetComponent<SpriteText>();
                    b.transform.parent = text.transform;
                }
            }

            m_bIsAlreadyPlaced = false;
        }

        foreach (UIButton b in buttons)
        {
            if (b.name == "ScrollLeft" && b.transform.parent.parent.parent.name != "BuyPopup")
            {
                text = b.transform.parent.GetComponent<SpriteText>();
                if (text != null)
                {
                    fTextWidth = text.GetWidth(text.Text);
                    localPos = b.transform.localPosition;
                    // A label 3 units wide puts the arrow at x = -3 in the label's space. Setting
                    // transform.parent afterwards keeps the world position, so the arrow stays
                    // there.
                    b.transform.localPosition = new Vector3(-fTextWidth, localPos.y, localPos.z);
                    b.transform.parent = text.transform.parent; // Make stickers and paintings popup stick to the right of the screen
                }
            }

            // Volume buttons keep their own width.
            if (b.transform.FindChild("control_text") && b.name != "BGM-Volume" && b.name != "SFX-Volume")
            {
                SpriteText label = b.transform.FindChild("control_text").GetComponent<SpriteText>();
                // A label width of 4 and an offset of 0.5 give a width of 4.5 and offset.x 0.25.
                b.width = label.GetWidth(label.Text) + m_fOffsetIcon;
                b.offset.x = m_fOffsetIcon * 0.5f;
            }
        }
        m_bIsAlreadyPlaced = true;
    }
}
