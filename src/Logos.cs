/*
 * Shows a sequence of logo sprites at startup, then loads the next scene. Awake hides every
 * sprite; Start either skips straight to the next scene, for a partner-logo object in a
 * non-partner build, or waits until save data is loaded and runs ShowLogos, which shows each
 * sprite for three seconds or until a mouse click, loading partner logos from an external texture
 * first.
 */
using System.Collections;
using UnityEngine;

public class Logos : MonoBehaviour
{	
		// INSPECTOR //
	public Sprite[] m_sprites;	
	public bool		m_bIsPartnerLogo;
	public string	m_sNextScene = "VideoPCTrailer";
	public string	m_sNextScene_iOS = "VideoIOSTrailer";

	private void Awake()
	{
		foreach(Sprite sp in m_sprites)
		{
			sp.gameObject.renderer.enabled = false;
		}
	}
	
	private IEnumerator Start () 
	{
		GameContext gameCtx = GameSingleton.Instance.context;

		if (m_bIsPartnerLogo && !lwBuildSettings.IsPartnerBuild())
		{
			LoadNextScene();
		}
		else
		{
			if (!m_bIsPartnerLogo)
			{
				if (m_sprites != null && m_sprites.Length > 0)
					m_sprites[0].gameObject.renderer.enabled = true;
			}
			
			// wait end-of-initialization data load
			// => cannot be done earlier due to BuildSettings GameContext _AFTER_ Awake (!)
			while (!gameCtx.IsSaveDataLoaded()) { yield return new WaitForEndOfFrame(); }
			StartCoroutine(ShowLogos(3f));
		}
	}//Start()
	
	private IEnumerator ShowLogos(float fDelay)
	{
		foreach (Sprite sp in m_sprites)
		{
			sp.renderer.enabled = false;
		}

		int nSpriteCount = m_sprites.Length;
		for ( int i = 0 ; i < nSpriteCount ; ++i)
		{
			Sprite sp = m_sprites[i];

			if (m_bIsPartnerLogo)
			{
				yield return StartCoroutine(lwTools.LoadTextureFromExternal(sp, "LogoPartner", string.Empty));
			}
			sp.renderer.enabled = true;
			
			float fTime = 0.0f;
			while (fTime < fDelay)
			{
				if (Input.GetMouseButtonDown(0))
				{
					fTime = fDelay;
				}
				fTime += Time.deltaTime;
				yield return null;
			}
			
			// The last sprite stays visible until the next scene replaces it.
			if (i < nSpriteCount - 1)
			{
				sp.renderer.enabled = false;
			}
		}

		LoadNextScene();
	}

	private void LoadNextScene()
	{
		GameContext ctx = GameSingleton.Instance.context;
		if (ctx != null)
		{
			// Mobile builds use the iOS scene name; only the name "menu" goes through the
			// context's loader, other names load directly. Nothing loads if the context is null.
			string sNextScene = GameContext.MOBILE_VERSION ? m_sNextScene_iOS : m_sNextScene;
			if (sNextScene == "menu")
			{
				ctx.Application_LoadLevel(sNextScene);
			}
			else
			{
				Application.LoadLevel(sNextScene);
			}
		}
	}
}
