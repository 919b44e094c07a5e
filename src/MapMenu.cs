/*
 * Maps track buttons to scenes: Start stores each button's array index in its data and sets
 * LoadTrack as its handler, and LoadTrack picks the scene by that index.
 */
using UnityEngine;
using System.Collections;

public class MapMenu : MonoBehaviour 
{
    public UIActionBtn[] ButtonArray;
  
  
    void Start () 
	{
	    for (int i = 0, count = ButtonArray.Length; i < count ; ++i)
        {
            UIActionBtn button = ButtonArray[i];
            button.data	= i;
            button.SetValueChangedDelegate(LoadTrack);
        }
	}
	
	// Update is called once per frame
	void Update () 
	{	
	}
	
	public void LoadTrack(IUIObject obj)
	{
		UIActionBtn button = (UIActionBtn) obj;
		int indexData = (int)button.data;
		
		string scene;
		
		// Indices 1 and 2 pick their tracks; 0 and any other value fall to the default scene.
		switch (indexData)
		{
		case (0):
		default:
			scene = "kev_editor";
			break;
		
		case (1):
			scene =  "track_03";
			break;

		case (2):
			scene =  "track_04";
			break;
		}
	    StartCoroutine(LoadLevel(scene));
	}
	
	  /// <summary>
	  /// Waits one frame before loading through the context.
	  /// </summary>
	  protected IEnumerator LoadLevel(string  scenename)
    {
		yield return null;
        GameSingleton.Instance.context.Application_LoadLevel(scenename);
    }
}
