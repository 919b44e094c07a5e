/// <summary>
/// Way along the path; with None, PathService.ComputeIndexInDirection returns the index unchanged.
/// </summary>
public enum PathDirection
{
	None,
	Forwards,
	Backwards
}
