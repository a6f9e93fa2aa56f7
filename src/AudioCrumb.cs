using UnityEngine;

/// <summary>
/// A clip with its volume, set in the inspector; Play sounds it at the main camera.
/// </summary>
[System.Serializable]
public class AudioCrumb
{
	public AudioClip clip;
	public float volume = 1.0f;

	public void Play()
	{
		AudioSourcex.PlayCrumbAtTransform(this, Camera.main.transform);
	}
}
