/*
 * Keeps smoothFps as a moving average of the frame rate, skipping zero-length frames.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
	public float smoothFps;
	public float m_fSmoothing = 0.1f;

	void Update()
	{
		if (Time.deltaTime > 0f)
		{
			smoothFps = Mathf.Lerp(smoothFps, 1f / Time.deltaTime, m_fSmoothing);
		}
	}
}
