using System.Collections;
using UnityEngine;

/// <summary>
/// The world map page's own objects: its text line and its race bar.
/// </summary>
public class WorldMap : MonoBehaviour
{
	#region Inspector
	public TextLine m_textLine;
	public TopBarXSlide m_raceBar;
	public RootMenu m_rootMenu;
	#endregion

	/// <summary>
	/// Back from a free run the root menu fades in with every page closed: the map opens once it has done.
	/// </summary>
	IEnumerator Start()
	{
		ResetWorldMap();
		StartCoroutine(SetupRaceBar());
		GameContext context = GameSingleton.Instance.context;
		if (context.m_bGetToCorrectRaceMenu && context.raceMode == RaceMode.FreeRun)
		{
			while (context.m_bGetToCorrectRaceMenu || m_rootMenu.IsRootMenuTransitionning())
			{
				yield return null;
			}
			m_rootMenu.StartTransition((int)MenuType.World);
		}
	}

	/// <summary>
	/// Each race button starts its race; the bar places them once its own Start has counted the races.
	/// </summary>
	IEnumerator SetupRaceBar()
	{
		yield return null;
		foreach (RaceButton raceButton in m_raceBar.m_RaceButtonArray)
		{
			raceButton.m_Button.data = new RaceButtonData();
			raceButton.m_Button.SetValueChangedDelegate(RaceClicked);
		}
		m_raceBar.SetupFreeRun();
	}

	void RaceClicked(IUIObject obj)
	{
		GameContext context = GameSingleton.Instance.context;
		context.selectedRace = ((RaceButtonData)((UIButton)obj).data).m_nGlobalRaceIndex;
		if (context.raceMode != RaceMode.Multi)
		{
			context.raceMode = RaceMode.FreeRun;
		}
		m_rootMenu.StartCoroutine(m_rootMenu.StartRace());
	}

	/// <summary>
	/// Back from the map, as the map page's BackSolo button does.
	/// </summary>
	public void ReturnToMenuSolo()
	{
		m_rootMenu.m_MenuArray[(int)MenuType.World].BackToSoloClicked(null);
	}

	/// <summary>
	/// Puts the map back in its first state, after a start or a reset of the save.
	/// </summary>
	public void ResetWorldMap()
	{
		if (m_textLine != null)
		{
			m_textLine.SetVisible(false);
		}
	}
}
