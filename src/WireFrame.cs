using UnityEngine;

/// <summary>
/// Shows a locked car's mesh as a wire frame by giving its renderer the wire frame shader.
/// </summary>
public class WireFrame : MonoBehaviour
{
	public string m_sShaderName = "WireFrame";

	void Start()
	{
		foreach (Material mat in renderer.materials)
		{
			mat.shader = Shader.Find(m_sShaderName);
		}
	}
}
