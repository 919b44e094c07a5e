// Stands in for the SpriteManager 2 sprite classes (Sprite, PackedSprite, SimpleSprite): state only.
public class Sprite : SpriteRoot
{
}

public class PackedSprite : SpriteRoot
{
	public string curAnim;

	public void PlayAnim(string name)
	{
		curAnim = name;
	}
}

public class SimpleSprite : SpriteRoot
{
}
