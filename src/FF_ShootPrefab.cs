/// <summary>
/// A single shoot prefab value, Bullet, equal to 0.
/// </summary>
public enum FF_ShootPrefab
{
	Bullet
}
