/*
 * Runs per-scene startup. Once the language manager is ready, it prepares save data, runs the
 * setup that sceneMode selects, and makes sure one Loading UI exists for the whole session.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public enum SceneMode
{
	Logo,
	Menu,
	Race,
    Loading,
	WorldMap,
	Intro,
	Outro,
	TestCompat,
	Trailer
}

[AddComponentMenu("Crazy Cars/Core/Entry Point")]
public class EntryPoint : MonoBehaviour {

	public SceneMode sceneMode;
	
	public GameState gameState { get; protected set; }

	#region Unity functions

	void Awake()
	{
	}

	IEnumerator Start()
	{
		GameSingleton singleton = GameSingleton.Instance;

		// Polls at each frame end until language data is ready, so nothing below runs before it.
		while(!lwLangManager.GetInstance().IsInitialized)
		{
			yield return new WaitForEndOfFrame();
		}

		singleton.context.InitSaveData();
		
		switch (sceneMode)
		{
			case SceneMode.Logo:
				break;
			case SceneMode.Menu:
				singleton.context.PlayAmbiance(AssetHolder.get().GetAmbianceSound((int)Ambiance.MENU));
				break;
			case SceneMode.Race:
				// Race scenes get their own GameState, which is also registered on the singleton
				// for other code to reach.
				gameState = gameObject.AddComponent<GameState>();
				singleton.gameState = gameState;
				break;
            case SceneMode.Loading:
                break;
			case SceneMode.WorldMap:
				break;
			case SceneMode.Intro:
				singleton.context.PlayAmbiance(AssetHolder.get().GetAmbianceSound((int)Ambiance.MENU));
				break;
			case SceneMode.Outro:
				break;
			case SceneMode.TestCompat:
				break;

		}
		
		// Instantiate loading
		if (singleton.loading == null)
		{
			// Only the first scene to get here creates the Loading UI; later scenes reuse the one
			// kept across loads.
			GameObject prefabLoading =  (GameObject)Resources.Load("GUI/Loading", typeof(GameObject));
			GameObject loading = GameContext.Instantiate(prefabLoading) as GameObject;

			singleton.loading = loading.GetComponent<Loading>();		
			if (singleton.loading != null)
			{
                        DontDestroyOnLoad(singleton.loading);
			}
		}
	}

	void OnDestroy()
	{
		gameState = null;
	}


	#endregion

	#region Public functions

	public void LaunchLogosPartnerScene()
	{
		Application.LoadLevel("LogosPartner");
	}

	#endregion
}
