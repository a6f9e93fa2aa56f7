using UnityEngine;
using System.Collections;

/// <summary>
/// Plays the music on its own AudioSource, each after a delay, and the shared interface sounds.
/// The sound and music volumes (0 to 10) are kept in PlayerPrefs.
/// </summary>
public class AudioManager : MonoBehaviour
{
	static AudioManager s_Instance;

	public AudioClip titleMusic;
	public AudioClip gameMusic;
	public AudioCrumb mouseDownCrumb;
	public AudioCrumb dialogActivateCrumb;
	public AudioCrumb dialogDeactivateCrumb;

	// The volume the playing music was asked for, before the music volume scales it.
	float musicClipVolume = 1.0f;
	// Counts the music requests, so a later one replaces one that is still waiting.
	int musicRequests;

	public static AudioManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;
				if (s_Instance == null)
				{
					Debug.Log("Error: There needs to be exactly one AudioManager in the scene.");
				}
			}
			return s_Instance;
		}
	}

	public int SoundVolumeInt
	{
		get
		{
			return PlayerPrefs.GetInt("SoundVolume", 10);
		}
		set
		{
			PlayerPrefs.SetInt("SoundVolume", Mathf.Clamp(value, 0, 10));
		}
	}

	public int MusicVolumeInt
	{
		get
		{
			return PlayerPrefs.GetInt("MusicVolume", 10);
		}
		set
		{
			PlayerPrefs.SetInt("MusicVolume", Mathf.Clamp(value, 0, 10));
			audio.volume = musicClipVolume * MusicVolume;
		}
	}

	public float SoundVolume
	{
		get
		{
			return SoundVolumeInt / 10.0f;
		}
	}

	public float MusicVolume
	{
		get
		{
			return MusicVolumeInt / 10.0f;
		}
	}

	public void PlayTitleMusic()
	{
		PlayMusic(titleMusic, 0);
	}

	public void PlayTitleMusic(float delay)
	{
		PlayMusic(titleMusic, delay);
	}

	public void PlayGameMusic(float delay)
	{
		PlayMusic(gameMusic, delay);
	}

	public void PlayMusic(AudioClip clip, float delay)
	{
		PlayMusic(clip, delay, 1.0f);
	}

	// The music playing now goes on until the new one starts.
	public void PlayMusic(AudioClip clip, float delay, float volume)
	{
		musicRequests++;
		StartCoroutine(PlayMusicAfter(musicRequests, clip, delay, volume));
	}

	IEnumerator PlayMusicAfter(int request, AudioClip clip, float delay, float volume)
	{
		yield return new WaitForSeconds(delay);
		if (request != musicRequests)
		{
			yield break;
		}
		musicClipVolume = volume;
		audio.clip = clip;
		audio.volume = volume * MusicVolume;
		audio.Play();
	}

	public void PlayMouseDownSound()
	{
		mouseDownCrumb.Play();
	}

	public void PlayDialogActivateSound()
	{
		dialogActivateCrumb.Play();
	}

	public void PlayDialogDeactivateSound()
	{
		dialogDeactivateCrumb.Play();
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}
}
