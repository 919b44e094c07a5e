/*
 * Keeps a single controls popup on record. OpenPopup returns the recorded one or, when there is
 * none, loads the GUI/ControlsPopup prefab and instantiates it. The OK button, hooked in Start,
 * calls OnValidation, which clears the record and destroys the popup.
 */
using UnityEngine;

/// <summary>
/// The controls help popup, made from its prefab on OpenPopup and destroyed on OnValidation.
/// </summary>
public class FF_ControlsPopup : MonoBehaviour
{
	private static FF_ControlsPopup m_instance = null;
	public static FF_ControlsPopup GetInstance() { return m_instance; }

	public static FF_ControlsPopup OpenPopup()
	{
		if (m_instance == null)
		{
			GameObject popupPrefab = (GameObject)Resources.Load("GUI/ControlsPopup");
			GameObject popupObject = (GameObject)GameContext.Instantiate(popupPrefab);
			m_instance = popupObject.GetComponent<FF_ControlsPopup>();
		}
		return m_instance;
	}

	public static bool IsPopupOpened()
	{
		return m_instance != null;
	}

	public UIButton m_okButton;

	void Start()
	{
		m_okButton.SetValueChangedDelegate(OnOkValidation);
	}

	private void OnOkValidation(IUIObject obj)
	{
		OnValidation();
	}

	public void OnValidation()
	{
		// Only the recorded popup clears the record, so destroying a different copy leaves it in
		// place.
		if (m_instance == this)
		{
			m_instance = null;
		}
		Destroy(gameObject);
	}
}
