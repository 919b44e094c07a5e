using System.Collections;
using UnityEngine;

/// <summary>
/// The bar at the bottom of the menu: one bar of items per BarMode, slid in and out.
/// Its locked items (LockDollar) open once the player has their star count, or with the unlock cheat.
/// </summary>
public class BottomBar : MonoBehaviour
{
	#region Inspector
	public GameObject[] m_barArray;
	public LockDollar[] m_itemArray;
	public int[] m_nItemStarArray;
	public Vector3 m_v3HideOffset = new Vector3(0, -10, 0);
	public float m_fTransitionDuration = 0.3f;
	#endregion

	public bool m_bIsVisible;
	private BarMode m_mode;
	private bool m_bTransitionning;
	private Vector3 m_v3VisiblePos;

	void Awake()
	{
		m_v3VisiblePos = transform.localPosition;
		transform.localPosition = m_v3VisiblePos + m_v3HideOffset;
		foreach (GameObject bar in m_barArray)
		{
			bar.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Shows the bar of this mode, or hides it when it is the one shown. Returns whether it is now shown.
	/// </summary>
	public bool Setup(BarMode mode)
	{
		bool bShow = !(m_bIsVisible && m_mode == mode);
		m_mode = mode;
		SetVisible(bShow);
		return bShow;
	}

	public void SetVisible(bool bVisible)
	{
		m_bIsVisible = bVisible;
		if (bVisible)
		{
			for (int i = 0; i < m_barArray.Length; ++i)
			{
				m_barArray[i].SetActiveRecursively(i == (int)m_mode);
			}
			UpdateButtons();
		}
		StopAllCoroutines();
		StartCoroutine(Slide(bVisible));
	}

	public bool isTransitionning()
	{
		return m_bTransitionning;
	}

	public void UpdateButtons()
	{
		GameContext context = GameSingleton.Instance.context;
		for (int i = 0; i < m_itemArray.Length; ++i)
		{
			int nStars = m_nItemStarArray[i];
			bool bUnlocked = context.m_bUnlockCheat || context.GetPlayerStarCount() >= nStars;
			LockDollar item = m_itemArray[i];
			item.m_Lock.renderer.enabled = !bUnlocked;
			item.m_spTextDollar.Text = bUnlocked ? "" : nStars.ToString();
			item.m_Dollar.SetControlState(bUnlocked ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);
		}
	}

	private IEnumerator Slide(bool bVisible)
	{
		m_bTransitionning = true;
		Vector3 v3Start = transform.localPosition;
		Vector3 v3End = m_v3VisiblePos + (bVisible ? Vector3.zero : m_v3HideOffset);
		float fRatio = 0f;
		while (fRatio < 1f)
		{
			fRatio = Mathf.Clamp01(fRatio + Time.deltaTime / m_fTransitionDuration);
			transform.localPosition = Vector3.Lerp(v3Start, v3End, 0.5f - Mathf.Cos(fRatio * Mathf.PI) * 0.5f);
			yield return null;
		}
		if (!bVisible)
		{
			foreach (GameObject bar in m_barArray)
			{
				bar.SetActiveRecursively(false);
			}
		}
		m_bTransitionning = false;
	}
}
