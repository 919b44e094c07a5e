/*
 * Animates a title bar that slides open to fit the player's rank title and slides shut again. Show
 * and Hide are coroutines that ease the trunk button's width between the negative plug width and
 * the text width plus a margin. Each frame they keep the plug at the trunk's right end.
 * m_bIsHidden decides which of the two does anything, and m_bIsTransitionning is set only while
 * Show runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerTitleBar : MonoBehaviour
{
	
	// Fields
	public UIButton m_Trunk;
	public UIButton m_Plug;
	public SpriteText m_Text;
	public bool m_bIsTransitionning;
	public bool m_bIsHidden;
	public float m_fTransitionDuration = 0.2f;
	
	private void Awake()
	{
		// hide everything on start -- avoids autoSlicing a sprite
		float fOldDuration = m_fTransitionDuration;
        // With zero duration Hide's loop never runs, so Hide completes inside StartCoroutine and
        // the restored duration only affects later transitions.
        m_fTransitionDuration = 0f;
        StartCoroutine( Hide() );
        m_fTransitionDuration = fOldDuration;
    }
	
	
	// Methods
	public IEnumerator Show()
	{
		if( m_bIsHidden )
		{
			// set edit state
			m_bIsTransitionning = true;
			m_bIsHidden = false;
			m_Plug.renderer.enabled = true;
			m_Text.renderer.enabled = true;
			m_Trunk.renderer.enabled = true;
			
			// update texts with local player data
			int nStarCount 		= GameSingleton.Instance.context.GetPlayerStarCount();
			// This is integer division: 17 stars gives rank 2 and the key str_menu_PlayerTitle2,
			// while zero stars uses the newbie key instead.
			int nRank 			= Mathf.FloorToInt( nStarCount/8 );
			string sPlayerTitleText = lwLangManager.GetInstance().GetString( nStarCount > 0 ? "str_menu_PlayerTitle"+nRank : "str_menu_PlayerNewbie" );
			float fWidth 		= m_Text.GetWidth( sPlayerTitleText );
			m_Text.Text 		= sPlayerTitleText;
			
			// play animation
			float fTargetWidth 		= fWidth + 10f;
			float fStartWidth 	= -m_Plug.width;
			float timeAccu 		= 0;
			while( timeAccu<m_fTransitionDuration )
			{
				float ratio = timeAccu/m_fTransitionDuration;
				// This is a cosine ease-in-out from 0 to 1 with a slow start and end; ratio 0.5
				// gives 0.5.
				float fLerpParam = 0.5f - Mathf.Cos( ratio*Mathf.PI ) * 0.5f;
				
				m_Trunk.SetSize( Mathf.Lerp( fStartWidth, fTargetWidth, fLerpParam ), m_Trunk.height );
				m_Plug.transform.localPosition = new Vector3( m_Trunk.width, 0,0 );
				
				timeAccu += Time.deltaTime;
				yield return null;
			}
			
			// The loop stops before ratio reaches 1, so the final size and plug position are set
			// exactly here.
			m_Trunk.SetSize( fTargetWidth, m_Trunk.height );
			m_Plug.transform.localPosition = new Vector3( fTargetWidth, 0,0 );
			
			// set edit state
			m_bIsTransitionning = false;
		}
	}
	
	public IEnumerator Hide()
	{
		
		if( !m_bIsHidden )
		{
			float fStartWidth 	= m_Trunk.width;
			float fTargetWidth 		= -m_Plug.width;
			float timeAccu 		= 0;
			while( timeAccu<m_fTransitionDuration )
			{
				float ratio = timeAccu/m_fTransitionDuration;
				float fLerpParam = 0.5f - Mathf.Cos( ratio*Mathf.PI ) * 0.5f;
				
				m_Trunk.SetSize( Mathf.Lerp( fStartWidth, fTargetWidth, fLerpParam ), m_Trunk.height );
				m_Plug.transform.localPosition = new Vector3( m_Trunk.width, 0,0 );
				
				timeAccu += Time.deltaTime;
				yield return null;
			}
			
			m_Trunk.SetSize( fTargetWidth, m_Trunk.height );
			m_Plug.transform.localPosition = new Vector3( fTargetWidth, 0,0 );
			
			m_bIsHidden = true;
			
			m_Plug.renderer.enabled = false;
			m_Text.renderer.enabled = false;
			m_Trunk.renderer.enabled = false;
		}
		
	}
}
