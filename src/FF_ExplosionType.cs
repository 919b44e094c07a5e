/// <summary>
/// An explosion type enum whose only value, Small, is 0.
/// </summary>
public enum FF_ExplosionType
{
	Small
}
