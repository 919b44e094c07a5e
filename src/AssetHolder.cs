/*
 * Central lookup for game assets: prefabs, presets, configs, materials and sounds, reached through
 * the static get() via GameSingleton. Most getters pass a fixed key, sometimes with an index, to
 * lwAssetHolder. A few call Resources.Load by path. The preset getters read prefab arrays assigned
 * in the inspector and take a component off the chosen prefab. GameContext flags steer the
 * results: MOBILE_VERSION picks keys ending in _iOS, and NO_SFX, NO_MUSIC and NO_CONFIG make the
 * matching getters return null, so callers must handle null.
 */
using UnityEngine;
using System.Text.RegularExpressions;

[AddComponentMenu("Crazy Cars/Core/Asset Holder")]
public class AssetHolder : MonoBehaviour
{
	/// <summary>
	/// Preset prefab arrays are set in the inspector, and each is read by one matching Get...Preset
	/// method that clamps the index as described at GetObstaclePreset.
	/// </summary>
	public GameObject[] m_obstaclePresetPrefabArray;
	public GameObject[] m_collectiblePresetPrefabArray;
	/// <summary>
	/// Asset paths of cup configs; GetResourcePath turns each into a Resources path, and the array
	/// length is the cup count. In this class sFreeRun_Configs is used only for the track count,
	/// since free-run configs come from lwAssetHolder.
	/// </summary>
	public string[] sCup_Configs;
	public string[] sFreeRun_Configs;
	public GameObject[] m_enemyPresetPrefabArray;
	public GameObject[] m_bossPresetPrefabArray;
	public GameObject[] m_playerShootPresetPrefabArray;
	public GameObject[] m_shootPresetPrefabArray;
	public GameObject[] m_bossShootPresetPrefabArray;
	public GameObject[] m_difficultyPresetPrefabArray;
	public GameObject[] m_trackPresetPrefabArray;
	public AudioClip[] m_musicArray;


	/// <summary>
	/// Loads from Resources on every access; nothing is cached here.
	/// </summary>
	public GameObject Hud_Prefab { 
		get {
			return (GameObject)Resources.Load("GUI/HUD");
		}
	}

	public GameObject Camera_Prefab {
		get {
			return (GameObject)Resources.Load("Cameras/SmoothFollow");
		}
	}

	public GameObject GetSoundBox()
	{
		// With sound effects off this returns null instead of loading, so callers must check the
		// result.
		if( GameContext.NO_SFX )
			return null;
		
		return lwAssetHolder.GetAsset<GameObject>("SoundBox");
	}

	public Clips GetCarClipsArray(int index)
	{
		if( GameContext.NO_SFX )
			return null;
		
		return lwAssetHolder.GetArrayAssetElement<Clips>("CarClipArrayPrefab",index);
	}

	public int GetCarCount() {

		// Menu and playable car lists are expected to be the same length. A mismatch is only
		// logged, and the menu count is returned either way.
		if(GameContext.MOBILE_VERSION) {
			int menuCars = lwAssetHolder.GetAssetArrayCount("Menu_Car_iOS");
			int playCars = lwAssetHolder.GetAssetArrayCount("Playable_Car_iOS"); 
			if(menuCars != playCars) {
				Debug.LogError("Menu cars count and Playable cars count does not match");
			}

			return lwAssetHolder.GetAssetArrayCount("Menu_Car_iOS");
		}
		else {
			int menuCars = lwAssetHolder.GetAssetArrayCount("Menu_Car");
			int playCars = lwAssetHolder.GetAssetArrayCount("Playable_Car"); 
			if(menuCars != playCars) {
				Debug.LogError("Menu cars count and Playable cars count does not match");
			}
			
			return lwAssetHolder.GetAssetArrayCount("Menu_Car");
		}
	}

	public GameObject GetMenu_Car(int index)
	{
		if(GameContext.MOBILE_VERSION)
			return lwAssetHolder.GetArrayAssetElement<GameObject>("Menu_Car_iOS",index);
		else
		return lwAssetHolder.GetArrayAssetElement<GameObject>("Menu_Car",index);
	}

	public GameObject GetPlayable_Car(int index)
	{
		if(GameContext.MOBILE_VERSION)
			return lwAssetHolder.GetArrayAssetElement<GameObject>("Playable_Car_iOS",index);
		else
		return lwAssetHolder.GetArrayAssetElement<GameObject>("Playable_Car",index);
	}

	/// <summary>
	/// Only car id 0 has a sticker list, and nStickerId indexes that list. Any other car id logs an
	/// error and falls through to the null return.
	/// </summary>
	public StickerSet GetStickerSet(int nCarId, int nStickerId)
	{

		if(GameContext.MOBILE_VERSION) {

			switch (nCarId) 
			{
			case 0 :
				return lwAssetHolder.GetArrayAssetElement<StickerSet>("Stickers_Car_iOS",nStickerId);
			default :
				Debug.LogError("Invalid car id!");
				break;
			}

		}
		else {

			switch (nCarId) 
			{
			case 0 :
				return lwAssetHolder.GetArrayAssetElement<StickerSet>("Stickers_Car",nStickerId);
			default :
				Debug.LogError("Invalid car id!");
				break;
			}
		}

		return null;
	}

	
	public int GetBorder_PropsCount() 
	{
		return lwAssetHolder.GetAssetArrayCount("Border_Props");
	}

	public GameObject GetBorder_Props(int index) 
	{
		return lwAssetHolder.GetArrayAssetElement<GameObject>("Border_Props",index);
	}
	
	public int GetObstacleCount() 
	{
		return lwAssetHolder.GetAssetArrayCount("Obstacles");
	}

	public GameObject GetObstacle(int index) 
	{
		return lwAssetHolder.GetArrayAssetElement<GameObject>("Obstacles", index);
	}

	public FF_ObstaclePreset GetObstaclePreset(int nNumPreset)
	{
		// Every preset getter follows this pattern. A negative index returns null, an index past
		// the end falls back to preset 0, and an empty array returns null. For example, with 4
		// presets, 2 gives preset 2, 7 gives preset 0 and -1 gives null. The result is also null
		// if the prefab lacks the component.
		if (nNumPreset >= 0 )
		{
			if (nNumPreset >= m_obstaclePresetPrefabArray.Length)
				nNumPreset = 0;

			if (m_obstaclePresetPrefabArray.Length > 0)
			return m_obstaclePresetPrefabArray[nNumPreset].GetComponent<FF_ObstaclePreset>();
		}
		return null;
	}

	public int GetCollectibleCount()
	{
		return lwAssetHolder.GetAssetArrayCount("Collectibles");
	}

	public GameObject GetCollectible(int index)
	{
		return lwAssetHolder.GetArrayAssetElement<GameObject>("Collectibles", index);
	}

	public FF_CollectiblePreset GetCollectiblePreset(int nNumPreset)
	{
		if (nNumPreset >= 0 )
		{
			if (nNumPreset >= m_collectiblePresetPrefabArray.Length)
				nNumPreset = 0;

			if (m_collectiblePresetPrefabArray.Length > 0)
				return m_collectiblePresetPrefabArray[nNumPreset].GetComponent<FF_CollectiblePreset>();
		}
		return null;
	}

	public CupConfig GetCupConfig(int nCupID)
	{
		// The stored asset path is reduced to its Resources-relative form before loading; the
		// index is not range-checked here.
		return LoadResource<CupConfig>(sCup_Configs[nCupID]);
	}

	public RaceConfig GetFreeRunConfig(int nFreeRunID)
	{
		return lwAssetHolder.GetArrayAssetElement<RaceConfig>("RaceConfigRun",nFreeRunID);
	}

	public Material GetMaterialTrack(int indexMat)
	{
		// The MaterialBox prefab is fetched on each call, and indexMat indexes its decorMatArray
		// directly without a range check.
		GameObject go = lwAssetHolder.GetAsset<GameObject>("MaterialBox");
		MaterialBox box =go.GetComponent<MaterialBox>();
		return box.decorMatArray[indexMat];
	}

	public int GetMaterialTrackLength() {
		return lwAssetHolder.GetAssetArrayCount("MaterialBox");
	}

	public GameObject GetTrackConfig(TrackID nTrackID)
	{
		// NO_CONFIG returns null before any lookup. Otherwise the enum value, cast to int, is the
		// array index.
		if(GameContext.NO_CONFIG) return null;
		if(GameContext.MOBILE_VERSION)
			return lwAssetHolder.GetArrayAssetElement<GameObject>("TrackConfigs_iOS",(int)nTrackID);
		else
		return lwAssetHolder.GetArrayAssetElement<GameObject>("TrackConfigs",(int)nTrackID);
	}

	public GameObject GetExplosion(FF_ExplosionType explosionType)
	{
		// The explosion type's integer value is the index into the explosions array, so the enum
		// order must match the array order.
		int type = (int)explosionType;

		if(GameContext.MOBILE_VERSION)
			return lwAssetHolder.GetArrayAssetElement<GameObject>("Explosions_iOS", type);
		else
			return lwAssetHolder.GetArrayAssetElement<GameObject>("Explosions", type);
	}

	public FF_EnemyPreset GetEnemyPreset(int nNumPreset)
	{
		if (nNumPreset >= 0 )
		{
			if (nNumPreset >= m_enemyPresetPrefabArray.Length)
				nNumPreset = 0;

			if (m_enemyPresetPrefabArray.Length > 0)
				return m_enemyPresetPrefabArray[nNumPreset].GetComponent<FF_EnemyPreset>();
		}
		return null;
	}

	public FF_BossPreset GetBossPreset(int nNumPreset)
	{
		if (nNumPreset >= 0 )
		{
			if (nNumPreset >= m_bossPresetPrefabArray.Length)
				nNumPreset = 0;
			
			if (m_bossPresetPrefabArray.Length > 0)
				return m_bossPresetPrefabArray[nNumPreset].GetComponent<FF_BossPreset>();
		}
		return null;
	}

	public FF_BossPreset GetBossPreset(int nNumTrack, int nLevel)
	{
		// Boss presets are laid out three per track, at index track * 3 + level. Track 2 with
		// level 1 gives 7; if there are fewer than 8 boss presets, the clamp in the other overload
		// returns preset 0.
		return GetBossPreset( (nNumTrack*3)+nLevel);
	}

	/// <summary>
	/// Unlike the other getters, this returns every FF_ShootPreset on the chosen prefab, so one
	/// player prefab can carry several shoot presets.
	/// </summary>
	public FF_ShootPreset[] GetPlayerShootPreset(int nNumPreset)
	{
		if (nNumPreset >= 0 )
		{
			if (nNumPreset >= m_playerShootPresetPrefabArray.Length)
				nNumPreset = 0;

			if (m_playerShootPresetPrefabArray.Length > 0)
				return m_playerShootPresetPrefabArray[nNumPreset].GetComponents<FF_ShootPreset>();
		}
		return null;
	}


	public FF_ShootPreset GetShootPreset(int nNumPreset)
	{
		if (nNumPreset >= 0 )
		{
			if (nNumPreset >= m_shootPresetPrefabArray.Length)
				nNumPreset = 0;
			
			if (m_shootPresetPrefabArray.Length > 0)
				return m_shootPresetPrefabArray[nNumPreset].GetComponent<FF_ShootPreset>();
		}
		return null;
	}

	public FF_ShootPreset GetBossShootPreset(int nNumPreset)
	{
		if (nNumPreset >= 0 )
		{
			if (nNumPreset >= m_bossShootPresetPrefabArray.Length)
				nNumPreset = 0;
			
			if (m_bossShootPresetPrefabArray.Length > 0)
				return m_bossShootPresetPrefabArray[nNumPreset].GetComponent<FF_ShootPreset>();
		}
		return null;
	}

	public FF_DifficultyPreset GetDifficultyPreset(int nNumPreset)
	{
		if (nNumPreset >= 0 )
		{
			if (nNumPreset >= m_difficultyPresetPrefabArray.Length)
				nNumPreset = 0;
			
			if (m_difficultyPresetPrefabArray.Length > 0)
				return m_difficultyPresetPrefabArray[nNumPreset].GetComponent<FF_DifficultyPreset>();
		}
		return null;
	}

	public FF_TrackPreset GetTrackPreset(int nNumPreset)
	{
		if (nNumPreset >= 0 )
		{
			if (nNumPreset >= m_trackPresetPrefabArray.Length)
				nNumPreset = 0;
			
			if (m_trackPresetPrefabArray.Length > 0)
				return m_trackPresetPrefabArray[nNumPreset].GetComponent<FF_TrackPreset>();
		}
		return null;
	}

	public GameObject GetEnemy(FF_EnemyType type)
	{
		int enemyType = (int)type;
		
		if(GameContext.MOBILE_VERSION)
			return lwAssetHolder.GetArrayAssetElement<GameObject>("Enemy_iOS", enemyType);
		else
		return lwAssetHolder.GetArrayAssetElement<GameObject>("Enemy", enemyType);
	}

	public GameObject GetShootPrefab(FF_ShootPrefab shootPrefab)
	{
		int prefabType = (int)shootPrefab;
		
		return lwAssetHolder.GetArrayAssetElement<GameObject>("ShootPrefab", prefabType);
	}
	
	public GameObject GetTextEffectPrefab(int nType)
	{
		// Only types 0 to 4 are accepted. Anything else is logged, and null is returned without a
		// lookup.
		if( nType<0 || nType>=5 )
		{
			Debug.LogError("GetTextEffectPrefab : Not good type "+nType);
			return null;
		}
		
		return lwAssetHolder.GetArrayAssetElement<GameObject>("TextEffects", nType);
	}

	public CarCustom GetCarCustom()
	{
		GameObject config = (GameObject)Resources.Load("CarCustom");
		return config.GetComponent<CarCustom>();
	}

	public GameObject GetSplinterPrefab()
	{ 
		return lwAssetHolder.GetAsset<GameObject>("SplinterPrefab");
	}

	public GameObject GetSkidmarksPrefab()
	{
		return (GameObject)Resources.Load("Skidmarks/Skidmarks");
	}

	public PhysicMaterial GetWallMaterial()
	{
		return lwAssetHolder.GetAsset<PhysicMaterial>("WallMaterial");
	}

	public GameObject GetSmokeParticlesPrefab()
	{
		return lwAssetHolder.GetAsset<GameObject>("smokeParticlePrefab"); 
	}

	public int GetCarClipsArrayLength()
	{
		return lwAssetHolder.GetAssetArrayCount("CarClipArrayPrefab");
	}

	public GameObject GetProjShadowPrefab()
	{
		return lwAssetHolder.GetAsset<GameObject>("ProjShadowPrefab");
	}

	public GameObject GetHardShadowPrefab()
	{
		return lwAssetHolder.GetAsset<GameObject>("HardShadowPrefab");
	}

	public GameObject GetSoftShadowPrefab()
	{
		return lwAssetHolder.GetAsset<GameObject>("SoftShadowPrefab");
	}

	public GameObject GetAIPrefab()
	{
		return (GameObject)Resources.Load("AI_Base/AI_Base");
	}
	
	public GameObject GetFinishLine()
	{
		return (GameObject)Resources.Load("FinishLine/FinishLine");
	}
	
	public Material GetTankTruckBurnedMat()
	{
		return lwAssetHolder.GetAsset<Material>("TankTruckBurnedMat");
	}
	
	public AudioClip GetAmbianceSound(int indexSound)
	{
		// Returns null when music is off, the array is unassigned, or the index is outside 0 to
		// Length-1. Callers pass Ambiance values cast to int.
		if(GameContext.NO_MUSIC || m_musicArray == null || indexSound<0 || indexSound>=m_musicArray.Length)
			return null;
		
		return m_musicArray[indexSound];
	}


	public int GetCupCount() 
	{
		return sCup_Configs.Length;
	}
	
	
	public int GetTrackCount() 
	{
		return sFreeRun_Configs.Length;
	}


	void Awake()
	{
		// Keeps this holder's object alive when scenes change.
		DontDestroyOnLoad(gameObject);
	}

	private T LoadResource<T>(string assetPath) where T : Object
	{
		// The as cast gives null when the loaded object is not a T.
		return Resources.Load(GetResourcePath(assetPath), typeof(T)) as T;
	}
	
	private string GetResourcePath(string assetPath)
	{
		// Greedy matching takes the text after the last "Resources/" up to the last dot, which
		// drops the extension. For example, "Assets/Data/Resources/Cups/Cup1.prefab" yields
		// "Cups/Cup1". A path that does not start with Assets or has no Resources folder yields an
		// empty string.
		Match match = Regex.Match(assetPath, @"^Assets.+Resources\/(.+)\.");

		if (match.Success)
		{
			return match.Groups[1].Value;
		}

		return string.Empty;
	}


	public static AssetHolder get() {
		// This static access point depends on GameSingleton.Instance having its assetHolder set.
		return GameSingleton.Instance.assetHolder;
	}
	
}
