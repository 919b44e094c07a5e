/*
 * Plays a timed reveal of reward texts. ShowRewardsMenu swaps the sibling EndBoxPanel for this
 * panel, hides every text, and shows the title and end button after short waits. It then lets
 * DisplayRewards fill the title and value sprites from the reward list and fades them in one pair
 * at a time. DisplayRewards packs non-null rewards into consecutive slots and returns how many
 * titles and values it filled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class RewardsBoxtexts : MonoBehaviour 
{	
	// Fields
    // buttons
    public UIButton EndMenuButton;
    public SpriteText m_RewardsTitle;
    public SpriteText[] m_RewardsTitleArray;

    public SpriteText[] m_RewardsArray;
	private float m_fWaitingTime = 0.75f;
    private float m_fWaitingTitleTime = 0.25f;
    // The title keys as first set; the title texts are replaced by their translations.
    private string[] m_RewardsTitleKeys;

	// Methods
	public IEnumerator ShowRewardsMenu(IList<string> ilChangePlayerRewards)
	{	
		int[] ntSizeOfArray;
		transform.parent.FindChild( "EndBoxPanel" ).gameObject.SetActiveRecursively(false);
		gameObject.SetActiveRecursively(true);
		Color invisible = new Color(1f,1f,1f,0);
		EndMenuButton.gameObject.SetActiveRecursively(false);
        m_RewardsTitle.SetColor(invisible);
		foreach(SpriteText spriteToSet in m_RewardsArray)
		{
			spriteToSet.SetColor(invisible);
		}
		foreach(SpriteText titleSpriteToSet in m_RewardsTitleArray)
		{
			titleSpriteToSet.SetColor(invisible);
		}
		yield return new WaitForSeconds(m_fWaitingTitleTime);
        
        // Show title
        m_RewardsTitle.SetColor(Color.white);
		EndMenuButton.gameObject.SetActiveRecursively(true);
		if(!Application.isEditor)
		Screen.showCursor = true;
		
		yield return new WaitForSeconds(m_fWaitingTitleTime);
        ntSizeOfArray = DisplayRewards(ilChangePlayerRewards);
		
		if( ilChangePlayerRewards != null )
		{
			for(int i = 0; i < ntSizeOfArray[1]; ++ i)
			{
				// Skip time when clicked on screen
				if(Input.GetMouseButtonDown(0))
				{
					// Only a click in the frame where the loop resumes is seen, and the field
					// stays zero afterwards, so later calls also reveal without waiting.
					m_fWaitingTime = 0.0f;
				}
				yield return new WaitForSeconds(m_fWaitingTime);
				// Titles are revealed only up to the filled title count, at most four, while
				// values go up to the filled value count.
				if(i < ntSizeOfArray[0])
				{
					m_RewardsTitleArray[i].SetColor(Color.white);
				}
				yield return new WaitForSeconds(m_fWaitingTime);
				if(i < ntSizeOfArray[1])
				{
					m_RewardsArray[i].SetColor(Color.white);
				}
			}
		}
		
		yield return null;
    }
	
    private int[] DisplayRewards(IList<string> ilChangePlayerRewards)
    {
        int size;
        int nTitleArrayCounter = 0;
        int nTextArrayCounter = 0;
        int nPackedIndex = -1;
        int nRewardIndex = -1;
        int nPreviousPackedIndex = -1;
        
        if( ilChangePlayerRewards != null )
            size = ilChangePlayerRewards.Count;
        else
            size = 0;
        
        SpriteText[] packedValueArray = (SpriteText[])m_RewardsArray.Clone();
        if (m_RewardsTitleKeys == null)
            m_RewardsTitleKeys = System.Array.ConvertAll(m_RewardsTitleArray, title => title.text);
        int[] tabArrayOutcome = new int[2];

        for (int i = 0; i < size; i++)
        {
            // A null reward does not advance nPackedIndex, so the check against
            // nPreviousPackedIndex skips it. The following entries then pack into the next free
            // slot.
            if (ilChangePlayerRewards[i] != null)
                nPackedIndex++;

            nRewardIndex++;

            // Take rewards 5, null, 7 as an example: slot 0 gets title key 0 and value 5, the null
            // is skipped, slot 1 gets title key 2 and value 7, and the method returns 2 and 2.
            if (nRewardIndex < 4 && nPackedIndex != -1 && nPreviousPackedIndex != nPackedIndex)
            {
                m_RewardsTitleArray[nPackedIndex].text = lwLangManager.GetInstance().GetString("str_end_" + m_RewardsTitleKeys[nRewardIndex]);
                nTitleArrayCounter++;
            }

            // Values are written for the first eight list entries but titles only for the first
            // four, so the title count can be smaller.
            if (nRewardIndex < 8 && nPackedIndex != -1 && nPreviousPackedIndex != nPackedIndex)
			{
                // The value first goes into the sprite at the list index, and its text is then
                // copied to the packed slot.
                m_RewardsArray[i].text = ilChangePlayerRewards[i].ToString();
			    packedValueArray[nPackedIndex] = m_RewardsArray[nPackedIndex];
                packedValueArray[nPackedIndex].text = m_RewardsArray[nRewardIndex].text;
                nTextArrayCounter++;
            }

            nPreviousPackedIndex = nPackedIndex;
        }
		
		// The value array is replaced by the packed copy, which keeps every value sprite.
		m_RewardsArray = packedValueArray;
        tabArrayOutcome[0] = nTitleArrayCounter;
        tabArrayOutcome[1] = nTextArrayCounter;
        return tabArrayOutcome;
    }
}
