using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Language strings from Resources/Lang/&lt;language&gt;.txt, one key=value a line.
/// </summary>
public class lwLangManager
{
	private static lwLangManager s_instance;

	private string m_sLanguage = "English";
	private Dictionary<string, string> m_strings;

	public bool IsInitialized
	{
		get { return m_strings != null; }
	}

	public static lwLangManager GetInstance()
	{
		if (s_instance == null)
			s_instance = new lwLangManager();
		if (!s_instance.IsInitialized)
			s_instance.LoadStrings();
		return s_instance;
	}

	/// <summary>
	/// The string of that key; a missing key gives the key itself.
	/// </summary>
	public string GetString(string sKey)
	{
		string sValue;
		return m_strings != null && m_strings.TryGetValue(sKey, out sValue) ? sValue : sKey;
	}

	private void LoadStrings()
	{
		TextAsset text = (TextAsset)Resources.Load("Lang/" + m_sLanguage, typeof(TextAsset));
		if (text == null)
			return;
		m_strings = new Dictionary<string, string>();
		foreach (string sLine in text.text.Split('\n'))
		{
			int nSep = sLine.IndexOf('=');
			if (nSep > 0)
				m_strings[sLine.Substring(0, nSep).Trim()] = sLine.Substring(nSep + 1).TrimEnd('\r');
		}
	}
}
