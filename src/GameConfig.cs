/*
 * Holds the game's tuning values, which are set in the inspector: layer masks, AI, boost, drift,
 * flying, shooting, camera, props, traffic, cash and unlock settings. GetPropIndices picks the
 * prop list for an environment. Reset fills default layer masks from layer names when the
 * component is reset in the editor.
 */
using UnityEngine;

[AddComponentMenu("Crazy Cars/Core/Game Config")]
public class GameConfig : MonoBehaviour {
	//General
	public LayerMask playerLayerMask;
	public LayerMask trafficLayerMask;
	public LayerMask wallsLayerMask;
	public LayerMask enemiesLayerMask;
	public LayerMask enemyShootsLayerMask;
	public LayerMask obstaclesLayerMask;

	public int startExtraBoostCount;
	public int[] trackOrderArray;
	public int[] conflictToTrackArray;

	public int maxEnemyInstances = 2;
	public int AICount = 3;
	/// <summary>
	/// These array sizes (10 brain levels, 7 difficulty start and end entries) are only defaults,
	/// and the inspector can resize them.
	/// </summary>
	public AIBrainLevelData[]	AIBrainLevels = new AIBrainLevelData[10];
	public int[]				AIDifficultyStartLevel = new int[7];
	public int[]				AIDifficultyEndLevel = new int[7];
	public string[]  m_sScoreNameArray;

	public float playerAverageSpeed = 60;
	public float AICrashDuration = 1.5f;

	public float driftSmokeMinDistance = 50;
	public float driftSmokeRadius = 4;


	/// <summary>
	/// Boost gains share the consumption scale; by default each gain source adds 0.125, half the
	/// 0.25 consumption rate.
	/// </summary>
	public float boostConsumption = 0.25f;
	public float boostGainPerJumpSecond = 0.125f;
	public float boostGainPerDriftSecond = 0.125f;
	public float boostGainPerDodge = 0.125f;
	public float boostGainPerStickSecond = 0.125f;
	public float boostGainPerSmokeSecond = 0.125f;
	public float boostGainPerBacktrackSecond = 0.125f;

	public float driftBeginAngle = 25;
	public float driftEndAngle = 15;
	public float driftSmokeAmountThreshold = 0.5f;
	public float driftSmokeMinAngle = 10;
	public float driftSmokeMaxTime = 5;

	public float respawnBlockedTime = 3;
	public float respawnWrongwayTime = 3;

	public float flyingSpeedMax = 90;
	public float flyingHeightMin = 2.5f;
	public float flyingHeightMax = 15;
	public float flyingHeightMaxInTunnel = 6;
	public float flyingConsumptionFactor = 0.15f;
	public float flyingRecoveryFactor = 0.1f;
	public float flyingFrontalBendMoveCoef = 4;
	public float flyingFrontalBendStopMinCoef = 1;
	public float flyingFrontalBendStopMaxCoef = 3;
	public float flyingLateralBendMoveCoef = 2;
	public float flyingLateralBendStopMinCoef = 0.2f;
	public float flyingLateralBendStopMaxCoef = 3;

	public float shootDelayMin = 0.05f;
	public float shootContinueDelayMin = 0.2f;
	public float shootDelayMax = 1;

	public float shootDelayFactorAfterSynchro = 1;
	public float shootSynchroOverheating = 0.05f;
	public float shootReticleTargetDistance = 20;
	public float shootSecondReticleTargetDistance = 500;
	
	public float shootAutoGuidedMissileDelay = 1;
	public float shootOverheatingFactor = 0.2f;
	public float shootCoolingFactor = 0.4f;
	public float shootOverheatDelay = 2;
	public float shootOffsetMoveAcceleration = 15;
	public float shootOffsetMoveSpeedMin = 5;
	public float shootOffsetMoveSpeedMax = 20;
	public float shootOffsetMoveSpeedReleased = 5;
	public float shootOffsetAngleMax = 3;

	public Color explosionNoDamageColor = new Color(0.9f, 1, 0.8f, 0.2f);
	public Color explosionWithDamageColor = new Color(1, 0, 0, 0.2f);
	public Color explosionEmissiveColor = new Color(0.1f, 0, 0, 0);

	public float camPosLateralRoadCoef = 0.1f;
	public float camPosFlyingHeightCoef = 0.1f;
	public float camPosDistanceHeightCoef = 0.1f;
	public float camPosFrontalBendCoef = 0.05f;
	public float camPosLateralBendCoef = 0.05f;
	public float camTargetLateralRoadCoef = 0.1f;
	public float camTargetFlyingHeightCoef = 0.1f;

	public float bossDelayBeforeEscape = 3f;
	public float bossDelayAfterEscape = 5f;

	public int visiblePropsSegmentCount = 4;
	public int propsCountPerSegment = 20;

	/// <summary>
	/// Mobile counterparts of the two values above, each half of them by default.
	/// </summary>
	public int visiblePropsSegmentCountiOS = 2;
	public int propsCountPerSegmentiOS = 10;

	/// <summary>
	/// Per-environment prop lists start empty rather than null, and GetPropIndices returns one of
	/// them.
	/// </summary>
	public Props[] beachPropIndices = new Props[0];

	public Props[] cityPropIndices = new Props[0];
	
	public Props[] countryPropIndices = new Props[0];

	public Props[] desertPropIndices = new Props[0];

	public Props[] mountainPropIndices = new Props[0];

	public int trafficCount = 20;
	public int maxVisibleCount = 13;
	public float visibilityWindowBackPercent = 0.2f;	

	/// <summary>
	/// Indexed by lane: lane 0 gets 4, lane 1 gets 3.5, then 3 and 2.
	/// </summary>
	public float[] laneTrafficSpeed = new float[] {
		4,					// vitesse du traffic sur la première file
		3.5f,				// vitesse du traffic sur la deuxième file		
		3, 
		2 
	} ;					// vitesse du traffic sur les files suivantes si elles existent



	// Get props for environment
	public Props[] GetPropIndices(Environment environment)
	{
		// Only the five listed environments have lists. Any other Environment value gets null,
		// unlike the empty default arrays.
		switch (environment)
		{
			case Environment.Beach:
				return beachPropIndices;
			case Environment.City:
				return cityPropIndices;
			case Environment.Country:
				return countryPropIndices;
			case Environment.Desert:
				return desertPropIndices;
			case Environment.Mountain:
				return mountainPropIndices;
		}

		return null;
	}
	
	//Payements
	public float jumpCashPerMeter = 1;
	public float driftCashPerMeter = 1;
	public float truckCash = 500;
	public float dodgeCash = 50;
	public float stickCashPerSecond = 1000;
	public float smokeCashPerSecond = 1000;
	
	//Upgrades
	public int[] UpgradeStarToUnlock = new int[4];
	/// <summary>
	/// The three star-to-unlock tables default to 4, 5 and 6 entries.
	/// </summary>
	public int[] StickerStarToUnlock = new int[5];
	public int[] BrakeLightsStarToUnlock = new int[6];

	//CarHandling
	public float m_fInverseAcceleration = 1.8f;
	public float m_fHandling = -0.40f;

	public float m_fTextEffectSizeFactor = 0.5f;
	public Color m_userScoreColor = Color.green;
	public Color m_aiScoreColor = Color.white;
	public Color m_warningColor = Color.white;
	public Color m_difficultyColor = Color.yellow;


	/// <summary>
	/// Unity calls Reset when the component is first added or reset from the inspector, so these
	/// masks are editor defaults.
	/// </summary>
	void Reset()
	{
		// Each mask sets bit n for layer index n and ORs the bits together. For example, layers 8,
		// 9 and 10 give 256 + 512 + 1024 = 1792. Five of the six masks are filled here;
		// enemyShootsLayerMask keeps its value.
		playerLayerMask = 1 << LayerMask.NameToLayer("CarRoot") |
		1 << LayerMask.NameToLayer("PlayerCarRenderer") |
		1 << LayerMask.NameToLayer("PlayerTrigger");
		
		trafficLayerMask = 1 << LayerMask.NameToLayer("CollidingTraffic") |
		1 << LayerMask.NameToLayer("Traffic") |
		1 << LayerMask.NameToLayer("Truck");
		
		enemiesLayerMask = 1 << LayerMask.NameToLayer("AI");
		
		wallsLayerMask = 1 << LayerMask.NameToLayer("Walls");
		
		obstaclesLayerMask = 1 << LayerMask.NameToLayer("Decor");
	}
}
