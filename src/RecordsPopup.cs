/*
 * Shows a high-score table filtered by track and difficulty. Start hides the popup, waits for the
 * language manager, and builds one SpriteText per column and score entry under the column titles.
 * It then wires the two left/right selectors, whose callbacks update their label and refill the
 * table through UpdateValues. The table has as many rows as ScoreData.MAX_ENTRIES, and the
 * leaderboard button is kept only on the iPhone version.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This is one cyclic selector: nNumChoice is the current index in 0 to nChoiceCount-1, changed by
/// the left and right buttons.
/// </summary>
[Serializable]
public class EntryChoice
{
	public SpriteText 	m_text;
	public UIButton 	m_leftBtn;
	public UIButton 	m_rightBtn;
	public int 			nNumChoice;
    public int          nChoiceCount;
}

public class RecordsPopup : MonoBehaviour
{
	// Fields
	public EntryChoice m_trackChoice;
	public EntryChoice m_difficultyChoice;

	public SpriteText[] m_titleTextArray;
	
	// Leaderboard
	public UIButton m_LeaderBoardBtn;
	
  	public TextAsset m_fontText;
  	public Material m_fontMat;
	
	private lwLangManager 	m_langManager;
	private SpriteText[] 	m_valueTextArray;
	
	private IEnumerator Start()
	{
		// hide scoreboard until the end of the init sequence
		SetEnabled( false );
		
		// prepare values
        m_langManager = lwLangManager.GetInstance();
        while (!m_langManager.IsInitialized)
            yield return new WaitForEndOfFrame();
		
		// generate spriteTexts
		if( m_titleTextArray!=null )
		{
			int nColCount = m_titleTextArray.Length;
			int nEntryCount = ScoreData.MAX_ENTRIES;
			int nValueCount = nColCount * nEntryCount;
			
			m_valueTextArray = new SpriteText[nValueCount];
			
			GameObject go = null;
			for(int ii=0; ii<nValueCount;++ii)
			{
				// The layout is row-major: with 3 columns, index 7 is column 1, row 2.
				int nCol = ii % nColCount;
				int nRow = ii / nColCount;
				go = new GameObject( "value_"+nCol+"_"+nRow );
				go.transform.parent = m_titleTextArray[nCol].transform;
				// Rows are 40 units apart below their title, starting 60 down, so row 0 sits at 60
				// and row 1 at 100.
				go.transform.localPosition = Vector3.down * ((nRow+1) * 40 + 20);
				
				SpriteText stText = go.AddComponent<SpriteText>();

				stText.characterSize = 30;
				stText.offsetZ = -1f;
				stText.Anchor = SpriteText.Anchor_Pos.Middle_Center;
				stText.SetFont( m_fontText, m_fontMat );
					
				if( nCol==nColCount-1 )
				{
					stText.SetAlignment(SpriteText.Alignment_Type.Right);	
					stText.SetAnchor(SpriteText.Anchor_Pos.Middle_Right);
					go.transform.localPosition += Vector3.right * 100;
				}
				
				m_valueTextArray[ii] = stText;
			}
		}
		
		// initialize UI Elements
		InitChoice( m_trackChoice, UpdateTrackChoice );
		// InitChoice calls each callback with null, so the labels and the table are filled once
		// the value grid exists.
		InitChoice( m_difficultyChoice, UpdateDifficultyChoice );
				
		// Init Leaderboard button				
		if(m_LeaderBoardBtn!=null)
        {
            if (GameContext.IPHONE_VERSION)
                m_LeaderBoardBtn.SetValueChangedDelegate(OnLeaderBoardPress);
            else
                m_LeaderBoardBtn.gameObject.SetActiveRecursively(false);
        }
	}
	
	void OnDestroy()
	{
		m_langManager = null;
	}
	
	public void SetEnabled( bool bEnabled )
	{
		// Disabling moves the whole hierarchy to the Ignore Raycast layer instead of deactivating
		// it, and enabling puts it back on GUI.
		lwUtils.SetLayerRecursively( transform, LayerMask.NameToLayer(bEnabled?"GUI":"Ignore Raycast") );
	}
	
	
	private void InitChoice( EntryChoice choice, EZValueChangedDelegate cbk )
	{
		// The button's data tells ChangeChoice the direction: 0 steps back and 1 steps forward.
		choice.m_leftBtn.data=0;
		choice.m_leftBtn.SetValueChangedDelegate( cbk );
		
		choice.m_rightBtn.data=1;
		choice.m_rightBtn.SetValueChangedDelegate( cbk );
		
		if (cbk != null)
		    cbk(null);
	}
	
	private void UpdateTrackChoice(IUIObject obj)
	{
        // A null sender comes from InitChoice and refreshes the display without changing the
        // selection.
        if (obj != null)
            ChangeChoice((UIButton)obj, m_trackChoice);
		
		int nConflictId = m_trackChoice.nNumChoice;
		m_trackChoice.m_text.Text = GameContext.GetConflictName(nConflictId);

		UpdateValues();
	}
	
	// Updates the current difficulty and the displayed text
	private void UpdateDifficultyChoice(IUIObject obj)
	{
		// Switch to the next difficulty
        if (obj != null)
			ChangeChoice((UIButton)obj, m_difficultyChoice);
		
		// Update text
		int nDiffcultyLevel = m_difficultyChoice.nNumChoice;
			// Levels are zero-based but the string keys start at 1, so level 0 reads
			// str_mnu_difficulty1.
			string sDifficultyName = lwLangManager.GetInstance().GetString("str_mnu_difficulty"+(nDiffcultyLevel+1));
		m_difficultyChoice.m_text.Text = sDifficultyName;
		
		// Update values
		UpdateValues();
	}
	
	
	private void ChangeChoice( UIButton btn, EntryChoice choice )
	{
		if( ((int)btn.data)>0 )
		{
			choice.nNumChoice++;
		}
		else
		{
			choice.nNumChoice--;
		}
		
		// The index wraps around: with nChoiceCount 3, stepping back from 0 gives 2 and stepping
		// forward from 2 gives 0.
		if( choice.nNumChoice<0 )
			choice.nNumChoice = choice.nChoiceCount-1;
		
		if( choice.nNumChoice==choice.nChoiceCount )
			choice.nNumChoice = 0;
	}
	
	public void UpdateValues()
	{
		// prepare
		GameSingleton game = GameSingleton.Instance;
		GameContext ctx = game.context;
		GameConfig cfg = game.config;
		
		ScoreData scoreData = ctx.GetSaveGame().scoreData;
		
        // get filters values
        int nTrackIndex = 0;
        int nTrackCount = ScoreData.TRACK_COUNT;
        
        // track selection
        nTrackIndex = m_trackChoice.nNumChoice;
        int nDiffIndex = m_difficultyChoice.nNumChoice;

		// prepare loop
		int nColCount 	= m_titleTextArray.Length;
		int nEntryCount = ScoreData.MAX_ENTRIES;
		int nValueCount = nColCount * nEntryCount;
			
		// update values
		int nEntryIndex = nTrackIndex + nDiffIndex * nTrackCount;
		// Score lists are stored difficulty-major in nEntryIndex, so track 2 at difficulty 1 is
		// entry 2 + TRACK_COUNT.
		for(int ii=0; ii<nValueCount;++ii)
		{
			int nCol = ii % nColCount;
			int nRow = ii / nColCount;
			bool bIsPlayerScore = scoreData.entries[nEntryIndex][nRow].bIsPlayerScore;
			
			SpriteText stText = m_valueTextArray[ii];
			
			// Player and AI scores get the configured colors, and columns past the third are only
			// recolored.
			stText.SetColor( bIsPlayerScore ? cfg.m_userScoreColor : cfg.m_aiScoreColor );
			
			switch( nCol )
			{
				case 0: { stText.Text = ""+(nRow+1); } break;	
				case 1: { stText.Text = scoreData.entries[nEntryIndex][nRow].sName; } break;
				case 2: { stText.Text = GameContext.ValToScore( scoreData.entries[nEntryIndex][nRow].nScore); } break;
			}
		}
	}
	
	// UIElement validation
	public void OnLeaderBoardPress(IUIObject obj)
	{
		// Passes the current track and difficulty indices, the same pair that selects the
		// displayed score list.
		GameSingleton.ShowLeaderBoardID ( m_trackChoice.nNumChoice, m_difficultyChoice.nNumChoice );
	}
}
