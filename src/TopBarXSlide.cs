/*
 * Horizontally scrolls a bar of race buttons between two screen edges: Start reads the race count
 * and the inner bounds beside the edge backgrounds, SetupFreeRun places the buttons and calls
 * ComputeSlideBounds, and Update then moves the bar while an arrow is held, clamped to the
 * computed range. Start must run before SetupFreeRun, since both the count and the bounds come
 * from it.
 */
using UnityEngine;

public class TopBarXSlide : MonoBehaviour {
	public EZScreenPlacement m_LeftPlacement;
	public EZScreenPlacement m_RightPlacement;
	public UIButton m_BGTopBarLeft;
	public UIButton m_BGTopBarRight;
	public UIButton m_LeftButton;
	public UIButton m_RightButton;
	public Transform []m_RaceSlotArray;
	public RaceButton [] m_RaceButtonArray;
	public Transform m_HiddenRaceRoot;
	
    /// <summary>
    /// Recomputed from the last visible slot in ComputeSlideBounds, which overwrites this starting
    /// value.
    /// </summary>
    private float m_fBarLength = 1230.0f;
    private int m_nVisibleButtonCount = 10;
	public float m_fSlideSpeed = 300.0f;
	
	private int m_nRaceCount;
	private float m_fMinX;
	private float m_fMaxX;
	private float m_fCenterX;
	private float m_fLeftBound;
	private float m_fRightBound;
	private bool m_bNoSlide;
	private UIButton.CONTROL_STATE m_PrevLeftState;
	private UIButton.CONTROL_STATE m_PrevRightState;
	
	void Start () {
		m_nRaceCount = AssetHolder.get().GetTrackCount();
        if (GameContext.FREEMIUM_VERSION)
        {
            m_nRaceCount = 3;
        }
		
		// Inner edges: right of the left background and left of the right background.
		m_fLeftBound = m_LeftPlacement.transform.localPosition.x + m_BGTopBarLeft.width;
		m_fRightBound = m_RightPlacement.transform.localPosition.x - m_BGTopBarRight.width;
		
	}
	
	void Update () {
		if (!m_bNoSlide)
		{
			float fX = transform.localPosition.x;
			
			if (m_LeftButton.controlState == UIButton.CONTROL_STATE.ACTIVE)
			{
				// The first frame of a press jumps 100 units, then the bar moves m_fSlideSpeed
				// units per second, 300 by default.
				if (m_PrevLeftState != UIButton.CONTROL_STATE.ACTIVE)
				{
					fX += 100.0f;
				}
				fX += Time.deltaTime * m_fSlideSpeed;
			}
			else if (m_RightButton.controlState == UIButton.CONTROL_STATE.ACTIVE)
			{
				if (m_PrevRightState != UIButton.CONTROL_STATE.ACTIVE)
				{
					fX -= 100.0f;
				}
				fX -= Time.deltaTime * m_fSlideSpeed;
			}
			
			fX = Mathf.Clamp(fX, m_fMinX, m_fMaxX);
			
			// At m_fMaxX the bar cannot move further right, so the left arrow is disabled; it is
			// re-enabled only if it was disabled, leaving a pressed state alone.
			if (fX == m_fMaxX)
			{
				m_LeftButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
			else
			{
				if (m_LeftButton.controlState == UIButton.CONTROL_STATE.DISABLED)
				{
					m_LeftButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
				}
			}
			
			if (fX == m_fMinX)
			{
				m_RightButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
			else
			{
				if (m_RightButton.controlState == UIButton.CONTROL_STATE.DISABLED)
				{
					m_RightButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
				}
			}
			
			transform.localPosition = new Vector3(fX, 0.0f, 0.0f);
			
			// Recorded after any disabling, so pressing a re-enabled button counts as a fresh
			// press and gets the 100-unit jump.
			m_PrevLeftState = m_LeftButton.controlState;
			m_PrevRightState = m_RightButton.controlState;
		}
	}
	
	public void SetupFreeRun()
	{
		GameConfig config = GameSingleton.Instance.config;
		
		for (int i = 0; i < m_nRaceCount; ++i)
		{
			// Button i goes into the slot given by trackOrderArray[i] and keeps i as its global
			// race index.
			m_RaceButtonArray[i].transform.parent = m_RaceSlotArray[config.trackOrderArray[i]];
			m_RaceButtonArray[i].transform.localPosition = Vector3.zero;
			
			((RaceButtonData)m_RaceButtonArray[i].m_Button.data).m_nGlobalRaceIndex = i;
			m_RaceButtonArray[i].ShowStar(0);
		}
		
		m_nVisibleButtonCount = m_nRaceCount;
		
		ComputeSlideBounds();			
	}
	
	public void ComputeSlideBounds()
	{
        m_fBarLength = m_RaceSlotArray[m_nVisibleButtonCount - 1].localPosition.x + m_RaceButtonArray[0].GetComponent<UIButton>().width;
        m_fMaxX = m_fLeftBound;
        // With bounds -500 and 500 and bar length 1230, the range is -730 to -500 and the bar
        // starts at -500; with length 800, m_fMinX -300 exceeds m_fMaxX, so sliding stops and the
        // bar centers at -400.
        m_fMinX = m_fRightBound - m_fBarLength;
        m_fCenterX = 0.5f * (m_fLeftBound + m_fRightBound) - 0.5f * m_fBarLength;
		
		m_bNoSlide = (m_fMinX >= m_fMaxX);
		if (m_bNoSlide)
		{
			transform.localPosition = new Vector3(m_fCenterX, 0.0f, 0.0f);
			
			m_LeftButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			m_RightButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);		
			
			m_LeftButton.renderer.enabled = false;
			m_RightButton.renderer.enabled = false;
		}
		else
		{
			transform.localPosition = new Vector3(m_fMaxX, 0.0f, 0.0f);
			
			m_LeftButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			m_RightButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			
			m_LeftButton.renderer.enabled = true;
			m_RightButton.renderer.enabled = true;
		}
	}
	
}
