using UnityEngine;

/// <summary>
/// A list of rows seen through a window of m_nVisibleCount rows, scrolled a row at a time by its arrows.
/// Rows are drawn only while the menu page shows (its arrows' renderers) and inside the window.
/// </summary>
public class CareerScroller : MonoBehaviour
{
	#region Inspector
	public Transform[] m_rowArray;
	public int m_nVisibleCount = 5;
	public float m_fRowHeight = 1f;
	public UIButton m_upButton;
	public UIButton m_downButton;
	#endregion

	private int m_nFirstRow;

	public void ScrollUp()
	{
		m_nFirstRow = Mathf.Max(0, m_nFirstRow - 1);
		UpdateRenderers();
		EnsureArrowCoherency();
	}

	public void ScrollDown()
	{
		m_nFirstRow = Mathf.Max(0, Mathf.Min(m_rowArray.Length - m_nVisibleCount, m_nFirstRow + 1));
		UpdateRenderers();
		EnsureArrowCoherency();
	}

	public void UpdateRenderers()
	{
		bool bShown = m_upButton.renderer.enabled;
		for (int i = 0; i < m_rowArray.Length; ++i)
		{
			m_rowArray[i].localPosition = Vector3.down * ((i - m_nFirstRow) * m_fRowHeight);
			bool bInWindow = i >= m_nFirstRow && i < m_nFirstRow + m_nVisibleCount;
			foreach (Renderer rd in m_rowArray[i].GetComponentsInChildren<Renderer>())
			{
				rd.enabled = bShown && bInWindow;
			}
		}
	}

	/// <summary>
	/// An arrow is disabled at its end of the list.
	/// </summary>
	public void EnsureArrowCoherency()
	{
		SetArrowEnabled(m_upButton, m_nFirstRow > 0);
		SetArrowEnabled(m_downButton, m_nFirstRow + m_nVisibleCount < m_rowArray.Length);
	}

	private void SetArrowEnabled(UIButton btn, bool bEnabled)
	{
		btn.SetControlState(bEnabled ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);
		if (btn.collider != null)
		{
			btn.collider.enabled = bEnabled;
		}
	}
}
