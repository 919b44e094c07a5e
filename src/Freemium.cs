/*
 * Controls the full-version purchase popup, which is active only in freemium builds. The menu
 * button opens the popup. Buy and restore lock the popup buttons, show an activity indicator and
 * start an in-app purchase request. The two end handlers undo that, unlock the full version on
 * success and close the popup.
 */
using UnityEngine;


public class Freemium : MonoBehaviour {
	private const string m_sFreemiumLabel = "FireForget_FullVersion";

	public UIButton m_menuBtn;
	public PackedSprite m_psPopup;
	public UIButton m_backBtn;
	public UIButton m_buyBtn;
	public UIButton m_restoreBtn;

	void Awake () {
		// Outside freemium builds the whole object is switched off, so Start and the button
		// handlers never run.
		if( !GameContext.IsFreemiumVersion() )
			gameObject.SetActiveRecursively(false);
	}
	// Use this for initialization
	void Start () {
		if(m_menuBtn != null) {
			m_menuBtn.SetValueChangedDelegate(OnMenuBtn);
		}

		if(m_backBtn != null) {
			m_backBtn.SetValueChangedDelegate(OnBackBtn);
		}

		if(m_buyBtn != null) {
			m_buyBtn.SetValueChangedDelegate(OnBuyBtn);
		}

		if(m_restoreBtn != null) {
			m_restoreBtn.SetValueChangedDelegate(OnRestoreBtn);
		}

		ShowPopup(false);
	}

	private void ShowPopup(bool bShow) {
		if(m_psPopup != null) {
			// Both the popup's object tree and its renderer are toggled.
			m_psPopup.gameObject.SetActiveRecursively(bShow);
			m_psPopup.renderer.enabled = bShow;
		}
	}

	private void OnMenuBtn(IUIObject obj) {
		ShowPopup(true);
	}
	
	private void OnBackBtn(IUIObject obj) {
		ShowPopup(false);
	}

	private void OnBuyBtn(IUIObject obj) {
		// The buttons stay disabled until one of the end handlers sets them back to NORMAL.
		SetPopupButtonsState(UIButton.CONTROL_STATE.DISABLED);

		iOSTools.ShowActivityIndicator(true);

		InAppPurchase.SetGameObjectName(gameObject.name);
		InAppPurchase.Buy(m_sFreemiumLabel);		
	}

	private void OnRestoreBtn(IUIObject obj) {
		SetPopupButtonsState(UIButton.CONTROL_STATE.DISABLED);

		iOSTools.ShowActivityIndicator(true);

		InAppPurchase.SetGameObjectName(gameObject.name);
		InAppPurchase.RestoreCompletedTransactions();
	}
	
	private void SetPopupButtonsState(UIButton.CONTROL_STATE state) {

		if(m_backBtn != null) {		
			m_backBtn.SetControlState(state);
		}

		if(m_buyBtn != null) {		
			m_buyBtn.SetControlState(state);				
		}

		if(m_restoreBtn != null) {	
			m_restoreBtn.SetControlState(state);						
		}
	}

	public void IAPTransactionEnded(string _arg) {
		iOSTools.ShowActivityIndicator(false);
		SetPopupButtonsState(UIButton.CONTROL_STATE.NORMAL);
		
		Debug.Log("##### IAPTransactionEnded : " + InAppPurchase.GetTransactionResult() + " ## " + _arg);

		// Unlocks only when the result is 1 and the finished transaction carries the full-version
		// label.
		if( InAppPurchase.GetTransactionResult() == 1 && _arg == m_sFreemiumLabel)
			GameContext.SetFreemiumVersion(false);

		ShowPopup(false);
	}

	public void IAPRestoreCompletedTransactionEnded(string _arg) {
		iOSTools.ShowActivityIndicator(false);
		SetPopupButtonsState(UIButton.CONTROL_STATE.NORMAL);
		
		Debug.Log("##### IAPRestoreCompletedTransactionEnded : " + _arg);
		
		// A restore counts as success only when the argument is exactly "OK".
		if( _arg == "OK" )
			GameContext.SetFreemiumVersion(false);

		ShowPopup(false);
	}
}
