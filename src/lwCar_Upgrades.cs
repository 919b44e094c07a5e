using UnityEngine;

/// <summary>
/// Shows the car's upgrade parts (body, motor, rims, wings) that the save has bought.
/// </summary>
public class lwCar_Upgrades : MonoBehaviour
{
	public Renderer[] m_upgradeRendererArray;

	public void UpdateUpgrades()
	{
		GameContext context = GameSingleton.Instance.context;
		for (int i = 0; i < m_upgradeRendererArray.Length; ++i)
		{
			m_upgradeRendererArray[i].enabled = context.IsCurrentCarUpgraded(i);
		}
	}
}
