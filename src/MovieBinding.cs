/*
 * Static wrappers over natively linked movie playback calls, skipped when running in the macOS
 * editor.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class MovieBinding : MonoBehaviour
{
    #region DllImport

	[DllImport("__Internal")]
	private static extern bool iosPlayMovie(string name, float fVolume, int nBottomMargin);

	[DllImport("__Internal")]
	private static extern bool iosIsMoviePlaying();

	[DllImport("__Internal")]
	private static extern void iosDestroyMovie();

    #endregion

    public static void PlayMovie(string name, int nBottomMargin)
	{
        if (RuntimePlatform.OSXEditor != Application.platform)
        {
		    // Volume is fixed at full, 1.0; nBottomMargin is passed through unchanged.
		    iosPlayMovie(name, 1.0f, nBottomMargin);
        }
	}

	public static bool IsMoviePlaying()
	{
        if (RuntimePlatform.OSXEditor != Application.platform)
        {
		    return iosIsMoviePlaying();
        }
        // In the macOS editor no movie is ever reported as playing.
        return false;
	}

	public static bool DestroyMovie()
	{            
        if (RuntimePlatform.OSXEditor != Application.platform)
        {
    		iosDestroyMovie();
        }
		// Returns false whatever the native call did.
		return false;
	}
}
