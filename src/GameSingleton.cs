/*
 * Holds shared game services in one Unity component that is created on demand and kept across
 * scene loads. On first access, Instance finds or creates a GameObject named GameSingleton, adds
 * the component if it is missing, and marks the object to survive scene changes. Awake sets shader
 * LOD and frame-rate options from the quality level and platform flags, loads the AssetHolder and
 * GameConfig resources, and caches the GameContext on the same object. OnDestroy clears the
 * references and the static instance. Static helpers build leaderboard IDs from a track and
 * difficulty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Crazy Cars/Core/Game Singleton")]
[RequireComponent(typeof(GameContext))]
public class GameSingleton : MonoBehaviour
{
	//------------------------------------------------------------------------------------------
	//
	// singleton
	//
	//------------------------------------------------------------------------------------------
	
	private static GameSingleton s_instance = null;
	public static GameSingleton Instance
	{
		get
		{
			// Unity's == also reports a destroyed component as null, so a destroyed instance is
			// rebuilt here.
			if (s_instance == null)
			{
				// create singleton on demand

				GameObject g = GameObject.Find("GameSingleton");
				if(g == null)
				{ // create it
					g = new GameObject("GameSingleton");
				}

				// An object named GameSingleton that already holds the component keeps it.
				s_instance = g.GetComponent<GameSingleton>();
				if (s_instance == null)
					s_instance = g.AddComponent<GameSingleton>();
				// Without this, loading a new scene would destroy the object and every cached
				// service with it.
				DontDestroyOnLoad(g);
			}

			return s_instance;
		}
	}
	
	public AssetHolder assetHolder				{ get; private set; }
	public GameConfig config					{ get; private set; }
	public GameContext context					{ get; private set; }

	public GameState gameState;
	public DynamicRoad dynamicRoad;
	public NeverEndingPath pathAdapter;
	public TrafficManager trafficManager;
	public FF_ExplosionManager explosionManager;
	public TerrainInfos terrainInfos;
	public Loading loading;
	
	private void Awake()
	{
		// Quality levels above 3 give LOD 400, level 3 gives 300, and levels 0 to 2 give 200.
		if( QualitySettings.GetQualityLevel() > 3 )
		{
			Shader.globalMaximumLOD = 400;
		}
		else if( QualitySettings.GetQualityLevel() == 3 )
		{
			Shader.globalMaximumLOD = 300;
		}
		else
		{
			Shader.globalMaximumLOD = 200;
		}

		GameContext.LOW_PLATFORM = GameContext.IPHONE4_PLATFORM || GameContext.ANDROID_VERSION || QualitySettings.GetQualityLevel() == 0;
		GameContext.USE_NO_WALL_COLLIDERS = GameContext.IPHONE4_PLATFORM;
		Debug.Log("GameContext.LOW_PLATFORM " + GameContext.LOW_PLATFORM);

		if(GameContext.MOBILE_VERSION)
		{
			if(GameContext.IPHONE4_PLATFORM)
			{
				Application.targetFrameRate = 18;
				// The physics step is set to the 18 fps frame rate.
				Time.fixedDeltaTime = 1.0f/18.0f;
				Physics.solverIterationCount = 6;
			}
			else
			{
				Application.targetFrameRate = 30;
			}
		}
		else
		{
			QualitySettings.vSyncCount = 1;	
		}
		
		// load assets
		assetHolder = (AssetHolder)Resources.Load("AssetHolder", typeof(AssetHolder));		
		lwAssetHolder.Init();
		assetHolder.GetSoundBox();

		// load configuration
		config = (GameConfig)Resources.Load("GameConfig", typeof(GameConfig));	

		// store the game context component for an easy access
		context = GetComponent<GameContext>();
	}

	private void Start()
	{
	}
	
	public void ReleaseLoadedResources()
	{
		StartCoroutine(ReleaseLoadedResourcesAsync());
	}

	/// <summary>
	/// The yield waits for the asynchronous unload to finish before the GC collection runs.
	/// </summary>
	public IEnumerator ReleaseLoadedResourcesAsync()
	{
		yield return Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	

	void OnDestroy()
	{
		assetHolder = null;
		config = null;
		context = null;

		gameState = null;
		dynamicRoad = null;
		pathAdapter = null;
		trafficManager = null;
		explosionManager = null;

		// Clearing the static makes the next Instance access build a new object.
		s_instance = null;

		StopAllCoroutines();
	}

	public void Cleanup()
	{
		if (gameState && gameState.gameObject)
			Destroy(gameState.gameObject);

		gameState = null;
	}

	//LEADERBOARD

	public static string GetLeaderBoardID(int nTrack, int nDifficulty)
	{
		if(!GameContext.MASTER_VERSION)
		{
			nDifficulty = 0;	
		}
		// With MASTER_VERSION, track 2 and difficulty 1 give 13, so the ID is "grp.FireForget.13".
		// Without it, the difficulty becomes 0, so the ID is "FireForget.03".
		int nBoardNumber = nDifficulty * 10 + nTrack + 1;
		return GetLeaderBoardPrefix() + "FireForget." + string.Format("{0:00}", nBoardNumber);
	}

	public static string GetLeaderBoardPrefix()
	{
		if(!GameContext.MASTER_VERSION)
		{
			return string.Empty;	
		}

		return "grp.";
	}

	public static void ShowLeaderBoardID(int nTrack, int nDifficulty)
	{
		string strLeaderBoardID = GetLeaderBoardID(nTrack,nDifficulty);
		Debug.Log("ShowLeaderBoardID "+strLeaderBoardID);
		lwLeaderBoard.ShowLeaderBoard(strLeaderBoardID);
	}
}
