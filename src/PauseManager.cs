/*
 * Pausing sets the time scale to 0, switches the state to Paused, and pauses every playing
 * AudioSource except those tagged UnpausableAudio, or tagged Music unless pauseMusicToo is set.
 * Unpausing restores a time scale of 1 and the previous state, then replays the remembered
 * sources.
 */
using UnityEngine;
using System.Collections;

public class PauseManager : MonoBehaviour
{
	static PauseManager s_Instance;

	bool paused;
	/// <summary>
	/// Holds only the sources paused here, so sources that were already silent stay silent on
	/// unpause.
	/// </summary>
	ArrayList pausedList=new ArrayList();
	
	public static PauseManager instance {
		get {
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(PauseManager)) as PauseManager;
				if (s_Instance == null)
				{
					Debug.Log("Error: There needs to be exactly one " + typeof(PauseManager).ToString() + " in the scene.");
				}
			}
			
			return s_Instance;
		}
	}
	
	public bool Paused {
		get {
			return paused;
		}
		set {
			SetPaused(value, true);
		}
	}
	
	public void SetPaused(bool on, bool pauseMusicToo) {
		if(on) {
			Time.timeScale=0;
			StateManager.instance.State=States.Paused;
			
			AudioSource[] speakers=(AudioSource[])GameObject.FindObjectsOfType(typeof(AudioSource));
			
			foreach(AudioSource speaker in speakers) {
				if(speaker.isPlaying) {
					if((speaker.gameObject.CompareTag("UnpausableAudio")==false && speaker.gameObject.CompareTag("Music")==false) || (pauseMusicToo == true  && speaker.gameObject.CompareTag("Music"))) {
						speaker.Pause();
						pausedList.Add(speaker);
					}
				}
			}
		} else {
			Time.timeScale=1;
			
			StateManager.instance.State=StateManager.instance.PreviousState;
			
			foreach(AudioSource speaker in pausedList) {
				// Skips sources destroyed while the game was paused.
				if(speaker)
					speaker.Play();
			}
			pausedList.Clear();
		}
		paused=on;
	}
	
	void OnApplicationQuit()
	{
		s_Instance=null;
	}
}
