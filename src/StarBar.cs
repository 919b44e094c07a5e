using System.Collections;
using UnityEngine;

/// <summary>
/// Shows the player's star count for a while, then hides.
/// </summary>
public class StarBar : MonoBehaviour
{
	public SpriteText m_starCountText;
	public float m_fShowDuration = 2f;

	public IEnumerator Show()
	{
		gameObject.SetActiveRecursively(true);
		m_starCountText.Text = "x" + GameSingleton.Instance.context.GetPlayerStarCount().ToString();
		yield return new WaitForSeconds(m_fShowDuration);
		gameObject.SetActiveRecursively(false);
	}
}
