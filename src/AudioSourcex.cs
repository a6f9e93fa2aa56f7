using UnityEngine;

/// <summary>
/// Plays a clip at a transform's position, its volume scaled by the sound volume.
/// </summary>
public class AudioSourcex
{
	public static void PlayClipAtTransform(AudioClip clip, Transform transform, float volume)
	{
		AudioSource.PlayClipAtPoint(clip, transform.position, volume * AudioManager.instance.SoundVolume);
	}

	public static void PlayCrumbAtTransform(AudioCrumb crumb, Transform transform)
	{
		PlayClipAtTransform(crumb.clip, transform, crumb.volume);
	}
}
