using System.Collections;
using UnityEngine;

/// <summary>
/// The menu's question popup. Each coroutine opens it with its text and buttons and ends when the
/// player has answered (m_bResponse: yes; m_bResponded: answered) or, for WaitForOtherPlayer, when the other player is there.
/// </summary>
public class BuyPopup : MonoBehaviour
{
	#region Inspector
	public SpriteText m_text;
	public UIButton m_yesButton;
	public UIButton m_noButton;
	public UIButton m_okButton;
	#endregion

	public bool m_bResponse;
	public bool m_bResponded;
	private bool m_bIsOpened;

	public bool IsPopupOpened
	{
		get { return m_bIsOpened; }
	}

	void Awake()
	{
		m_yesButton.SetValueChangedDelegate(OnYes);
		m_noButton.SetValueChangedDelegate(Cancel);
		m_okButton.SetValueChangedDelegate(Cancel);
		gameObject.SetActiveRecursively(false);
	}

	#region Popups
	public IEnumerator ConfirmQuit()
	{
		return Ask("str_mnu_confirm_quit", true, true, false);
	}

	public IEnumerator ConfirmReinit()
	{
		return Ask("str_mnu_confirm_reinit", true, true, false);
	}

	public IEnumerator ReinitOk()
	{
		return Ask("str_mnu_reinit_ok", false, false, true);
	}

	public IEnumerator ShowRate()
	{
		return Ask("str_mnu_rate", true, true, false);
	}

	/// <summary>
	/// Waits with a cancel button until a network connection is there.
	/// </summary>
	public IEnumerator WaitForOtherPlayer()
	{
		Open("str_mnu_wait_player", false, true, false);
		while (m_bIsOpened && Network.connections.Length == 0)
		{
			yield return null;
		}
		Close();
	}
	#endregion

	private IEnumerator Ask(string sTextKey, bool bYes, bool bNo, bool bOk)
	{
		Open(sTextKey, bYes, bNo, bOk);
		while (m_bIsOpened)
		{
			yield return null;
		}
	}

	private void Open(string sTextKey, bool bYes, bool bNo, bool bOk)
	{
		m_bResponse = false;
		m_bResponded = false;
		m_bIsOpened = true;
		gameObject.SetActiveRecursively(true);
		m_yesButton.gameObject.SetActiveRecursively(bYes);
		m_noButton.gameObject.SetActiveRecursively(bNo);
		m_okButton.gameObject.SetActiveRecursively(bOk);
		m_text.Text = lwLangManager.GetInstance().GetString(sTextKey);
	}

	private void Close()
	{
		m_bIsOpened = false;
		gameObject.SetActiveRecursively(false);
	}

	#region Buttons
	private void OnYes(IUIObject obj)
	{
		m_bResponse = true;
		m_bResponded = true;
		Close();
	}

	public void Cancel(IUIObject obj)
	{
		m_bResponse = false;
		m_bResponded = true;
		Close();
	}
	#endregion
}
