using System;
using UnityEngine;

/// <summary>
/// Keyboard cheat codes: typing a CheatCodeType name in lower case calls the callbacks with its value.
/// A component of the context's object.
/// </summary>
public class CheatCodes : MonoBehaviour
{
	#region Properties
	public bool m_bIsEnabled = true;
	private CheatCodeCallback m_cheatCodeCbk;
	private string m_sTyped = "";
	#endregion

	#region Callbacks
	public void AddCheatCodeCbk(CheatCodeCallback cbk)
	{
		m_cheatCodeCbk += cbk;
	}

	public void RemoveCheatCodeCbk(CheatCodeCallback cbk)
	{
		m_cheatCodeCbk -= cbk;
	}
	#endregion

	void Update()
	{
		if (!m_bIsEnabled || string.IsNullOrEmpty(Input.inputString))
		{
			return;
		}
		m_sTyped += Input.inputString.ToLower();
		foreach (CheatCodeType code in Enum.GetValues(typeof(CheatCodeType)))
		{
			if (m_sTyped.EndsWith(code.ToString().ToLower()))
			{
				m_sTyped = "";
				if (m_cheatCodeCbk != null)
				{
					m_cheatCodeCbk((int)code);
				}
				return;
			}
		}
		// Only the tail that can still end a code is kept
		if (m_sTyped.Length > 32)
		{
			m_sTyped = m_sTyped.Substring(m_sTyped.Length - 32);
		}
	}
}
