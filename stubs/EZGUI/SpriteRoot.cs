// Stands in for the EZ GUI / SpriteManager 2 sprite base: sprite state only, nothing drawn; the Renderer's enabled flag is what is shown.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public abstract class SpriteRoot : MonoBehaviour
{
	public float width;
	public float height;
	public Vector3 offset;
	public Color color = Color.white;
	public Vector2 lowerLeftPixel;
	public Vector2 pixelDimensions;

	public Color Color
	{
		get { return color; }
		set { color = value; }
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void SetSize(float w, float h)
	{
		width = w;
		height = h;
	}

	public void SetLowerLeftPixel(Vector2 v)
	{
		lowerLeftPixel = v;
	}

	public void SetPixelDimensions(Vector2 v)
	{
		pixelDimensions = v;
	}
}
