using UnityEngine;

/// <summary>
/// The car's look from the save: the brake lights and sticker materials of the current car's ids.
/// </summary>
public class lwCar_Custom : MonoBehaviour
{
	#region Inspector
	public Renderer m_bodyRenderer;
	public Renderer[] m_brakeLightsRendererArray;
	public Material[] m_brakeLightsMaterialArray;
	public Renderer m_stickerRenderer;
	public Material[] m_stickerMaterialArray;
	#endregion

	/// <summary>
	/// Gives the body these materials; null keeps its own.
	/// </summary>
	public void UpdateMaterials(Material[] materialArray)
	{
		if (materialArray != null)
		{
			m_bodyRenderer.sharedMaterials = materialArray;
		}
	}

	public void UpdateCustom()
	{
		GameContext context = GameSingleton.Instance.context;
		Material brakeLightsMat = m_brakeLightsMaterialArray[context.GetCurrentCarBrakeLightsId()];
		foreach (Renderer rd in m_brakeLightsRendererArray)
		{
			rd.sharedMaterial = brakeLightsMat;
		}
		m_stickerRenderer.sharedMaterial = m_stickerMaterialArray[context.GetCurrentCarStickerId()];
	}
}
