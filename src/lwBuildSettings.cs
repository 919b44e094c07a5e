/// <summary>
/// Settings of this build.
/// </summary>
public class lwBuildSettings
{
	public static bool IsPartnerBuild()
	{
		return false;
	}
}
