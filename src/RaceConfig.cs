using UnityEngine;


/// <summary>
/// Race configuration, allow to configure race's end conditions
/// </summary>
[AddComponentMenu("Crazy Cars/Race Config")]
public class RaceConfig : MonoBehaviour
{
	/// <summary>
	/// Track ID
	/// </summary>
	public TrackID[] tracks;

	/// <summary>
	/// Ai Driver difficulty
	/// </summary>
	public AIDifficulty difficulty;

	/// <summary>
	/// Difficulty level
	/// </summary>
	public int level;

	/// <summary>
	/// The percentage of car population, for this race.
	/// </summary>
	public float trafficFactor = 1.0f;


	/// <summary>
	/// Correlation between infringements, consecutive crimes, etc and the player's number of wanted stars.
	/// </summary>
	public float infringementThreshold;

	/// <summary>
	/// Defines how much money the player receives after completing a race in function of how many crimes he commited
	/// </summary>
	public int[] StarBountyArray;

	/// <summary>
	/// Goals to achieve to gain star 1
	/// If at least one is true, the corresponding star is gained
	/// </summary>
	public Goal[] Star1Goals;

	/// <summary>
	/// Goals to achieve to gain star 2
	/// If at least one is true, the corresponding star is gained
	/// </summary>
	public Goal[] Star2Goals;

	/// <summary>
	/// Goals to achieve to gain star 3
	/// If at least one is true, the corresponding star is gained
	/// </summary>
	public Goal[] Star3Goals;

}
