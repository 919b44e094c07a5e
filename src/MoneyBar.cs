/*
 * Holds a money bar's buttons and text. Awake starts Show with the transition duration briefly set
 * to zero, and Show only waits one frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class MoneyBar : MonoBehaviour
{

	// Fields
	public UIButton m_Trunk;
	public UIButton m_Plug;
	public SpriteText m_MoneyText;
	public bool m_bIsTransitionning;
	public bool m_bIsHidden;
	public float m_fTransitionDuration =0.2f;
	
	private void Awake()
	{
		float fOldDuration = m_fTransitionDuration;
        m_fTransitionDuration = 0f;
		StartCoroutine( Show () );
        m_fTransitionDuration = fOldDuration;
    }
	
	public IEnumerator Show()
	{
		yield return null;
	}
}
