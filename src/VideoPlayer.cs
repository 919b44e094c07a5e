/*
 * Plays an intro video with its sound, lets a click stop it, and once playback is not running
 * loads the next scene chosen by the entry point's scene mode.
 */
using UnityEngine;
using System.Collections;

public class VideoPlayer : MonoBehaviour {

	public MovieTexture m_video;
	public AudioSource m_sound;
	public EntryPoint m_entry;
	// Use this for initialization
	void Start () {
		PlayVideo();
	}
	
	// Update is called once per frame
	void Update () {
		// With no video assigned this is false at once, so the next scene loads on the first
		// frame.
		if (IsPlayingVideo())
		{
			if(Input.GetMouseButtonDown(0))
				StopVideo();
		}		
		else
			ChooseEntryOS();
	}

	public IEnumerator WaitinTime(float fTime)
	{
		yield return new WaitForSeconds(fTime);
	}
	//*********
	//	Put a Video and a sound into the scene
	//*********
	public void PlayVideo()
	{
		if(m_video != null)
		{
			// Stretches x by the camera aspect ratio.
			transform.localScale = new Vector3(Camera.main.aspect, 1, 1);
			m_video.Play();
		}
		
		if(m_sound != null)
			m_sound.Play();		
	}

	public bool IsPlayingVideo()
	{
		if(m_video != null)
			return m_video.isPlaying;
		return false;
	}

	public void StopVideo()
	{
		if(m_video != null)
			m_video.Stop();
		
		if(m_sound != null)
			m_sound.Stop();		
	}

	private void ChooseEntryOS()
	{
		if (m_entry.sceneMode != SceneMode.Trailer)
		{
			Application.LoadLevel("Logos");
		}
		else
		{
            GameContext context = GameSingleton.Instance.context;
            context.Application_LoadLevel("menu");
		}
	}
}
