using UnityEngine;

/// <summary>
/// The values 0 to count-1, handed out at random without repeats. Values can be marked chosen or made
/// available again; values out of range are ignored.
/// </summary>
public class RndArray
{
	#region private parameters
	private bool[] m_bChosenArray;
	private int m_nLeftCount;
	#endregion

	public RndArray(int nCount)
	{
		m_bChosenArray = new bool[nCount];
		m_nLeftCount = nCount;
	}

	#region public methods
	public int GetNbrLeft()
	{
		return m_nLeftCount;
	}

	/// <summary>
	/// A random value among those still available, then marked chosen; -1 when none is left.
	/// </summary>
	public int ChooseValue()
	{
		int nRank = Random.Range(0, m_nLeftCount);
		for (int i = 0; i < m_bChosenArray.Length; i++)
		{
			if (!m_bChosenArray[i] && nRank-- == 0)
			{
				SetValueAsChoosen(i);
				return i;
			}
		}
		return -1;
	}

	public void SetValueAsChoosen(int nValue)
	{
		SetChosen(nValue, true);
	}

	public void SetValueAsAvailable(int nValue)
	{
		SetChosen(nValue, false);
	}
	#endregion

	private void SetChosen(int nValue, bool bChosen)
	{
		if (nValue < 0 || nValue >= m_bChosenArray.Length || m_bChosenArray[nValue] == bChosen)
			return;

		m_bChosenArray[nValue] = bChosen;
		m_nLeftCount += bChosen ? -1 : 1;
	}
}
