// Stands in for the EZ GUI / SpriteManager 2 bitmap-font text: keeps its text and layout settings; width from characterSize and length.
using UnityEngine;

public class SpriteText : SpriteRoot
{
	public enum Anchor_Pos { Upper_Left, Upper_Center, Upper_Right, Middle_Left, Middle_Center, Middle_Right, Lower_Left, Lower_Center, Lower_Right }
	public enum Alignment_Type { Left, Center, Right }

	public string text = "";
	public float characterSize = 1f;
	public float offsetZ;
	public Anchor_Pos Anchor = Anchor_Pos.Upper_Left;

	public string Text
	{
		get { return text; }
		set { text = value; }
	}

	public float GetWidth(string s)
	{
		return characterSize * s.Length * 0.5f;
	}

	public void SetFont(TextAsset newFont, Material mat)
	{
	}

	public void SetAlignment(Alignment_Type a)
	{
	}

	public void SetAnchor(Anchor_Pos a)
	{
		Anchor = a;
	}
}
