/*
 * Shows up to three stars on a race button by making the first nVisibleStars opaque and the rest
 * transparent; for example, 2 shows stars 0 and 1.
 */
using UnityEngine;

public class RaceButton : MonoBehaviour {

	// fields
	public PackedSprite[] 	m_StarArray;
	private const int 		m_nStarCount = 3;
	public UIButton m_Button;
	
	// methods
	private void Awake()
	{
		m_Button = GetComponent<UIButton>();
	}
		
	public void ShowStar( int nVisibleStars )
	{
		Color visibleColor = Color.white;
		Color invisibleColor = new Color(1f,1f,1f,0);
		
		for( int ii=0; ii<m_nStarCount; ++ii )
		{
			if( ii<nVisibleStars )
				m_StarArray[ii].SetColor( visibleColor );
			else
				m_StarArray[ii].SetColor( invisibleColor );
		}
	}
}
