/*
 * Manages one player-name popup. OpenPopup loads and instantiates the prefab once and caches its
 * component, and ClosePopup destroys it and clears that cache. Start sends both the text field's
 * commit and the OK button to OnValidation, which runs the registered callback and then closes the
 * popup.
 */
using UnityEngine;

public class PlayerNameTextField : MonoBehaviour 
{
	private static PlayerNameTextField m_instance = null;
	public static PlayerNameTextField GetInstance(){return m_instance;}
    public static PlayerNameTextField OpenPopup()
	{
		if(m_instance==null)
		{
			GameObject playerNameTFPrefab  = (GameObject) Resources.Load("GUI/PLayerNameTextField");
			GameObject playerNameTFObject  = (GameObject) GameContext.Instantiate(playerNameTFPrefab);
			m_instance    = playerNameTFObject.GetComponent<PlayerNameTextField>();
		}
		return m_instance;
	}
    public static void ClosePopup()
    {
        if (m_instance != null)
        {
            // Clearing the static reference lets the next OpenPopup create a fresh instance, and
            // IsPopupOpened relies on it.
            Object.Destroy(m_instance.gameObject);
            m_instance = null;
        }
    }

    public static bool IsPopupOpened()
    {
        return m_instance != null;
    }
	
	public SpriteText m_titleText;
	public SpriteText m_messageText;
	public UITextField m_textField;
    public UIButton m_okButton;
	public int m_nMaxLength=10;
	
	// attribute that gets called back when the changes take place
	public delegate	void PlayerNameDelegate();
	private	PlayerNameDelegate m_playerNameCbk;

    // Use this for initialization
    void Start()
    {
        if (m_textField != null)
        {
            m_textField.maxLength = m_nMaxLength;
            m_textField.AddCommitDelegate(OnEnterValidation);
            // Only Enter or the OK button commits the name; losing focus does not trigger
            // validation.
            m_textField.commitOnLostFocus = false;
        }

        if(m_okButton != null)
        {
           m_okButton.SetValueChangedDelegate(OnOkValidation);
        }
    }
	
	public void SetPlayerNameCallBack(PlayerNameDelegate cbk)
	{
		m_playerNameCbk=cbk;		
	}

	
	// UIElement validation
	private void OnOkValidation(IUIObject obj)
    {
		OnValidation();
    }

	// UIElement validation
    private void OnEnterValidation(IKeyFocusable field)
	{
		OnValidation();
    }
	
	public void OnValidation()
    {
		if(m_playerNameCbk!=null)
			m_playerNameCbk();
		
		// The callback runs first, while GetInstance still returns this popup.
		ClosePopup();
    }
}
