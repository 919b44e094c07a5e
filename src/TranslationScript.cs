using UnityEngine;

/// <summary>
/// Shows the language string of TextID in the SpriteText of its GameObject.
/// </summary>
public class TranslationScript : MonoBehaviour
{
	public string m_sTextID;

	public string TextID
	{
		get { return m_sTextID; }
		set
		{
			m_sTextID = value;
			UpdateText();
		}
	}

	void Start()
	{
		UpdateText();
	}

	private void UpdateText()
	{
		SpriteText text = GetComponent<SpriteText>();
		if (text != null && !string.IsNullOrEmpty(m_sTextID))
		{
			text.Text = lwLangManager.GetInstance().GetString(m_sTextID);
		}
	}
}
