/// <summary>
/// What the local player knows of another network player: car setup, name, readiness and score.
/// </summary>
public class OtherPlayer
{
	public int nId = -1;
	public int nCarId;
	public int nBrakeLightsId;
	public int nStickerId;
	public int nScore;
	public bool bIsBodyUpgraded;
	public bool bIsMotorUpgraded;
	public bool bAreRimsUpgraded;
	public bool bAreWingsUpgraded;
	public bool bIsReady;
	public string sName = string.Empty;
}
