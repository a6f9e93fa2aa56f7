/*
 * Shows a hover popup for one graph point. Entering or leaving with the mouse stops the opposite
 * coroutine and then runs a scale animation on the background, playing a sound at the main camera.
 */
using UnityEngine;
using System.Collections;

public class GraphPopup : MonoBehaviour {

	public string date;
	public int score;
	public GUIText text;
	public GUITexture background;
	public float activateLength;
	public float deactivateLength;
	public float deactivatedSize;
	public Vector3 activatedSize;
	public AudioClip activateAudioClip;
	public float activateAudioVolume;
	public AudioClip deactivateAudioClip;
	public float deactivateAudioVolume;

	void Start () {
		// Starts hidden at a uniform small scale.
		background.transform.localScale = new Vector3(deactivatedSize, deactivatedSize, 1);
		background.gameObject.SetActiveRecursively(false);
	}
	
	void OnMouseEnter () {
		// The names must match the coroutine methods, since string-started coroutines can only be
		// stopped by name.
		StopCoroutine("Deactivate");
		StartCoroutine("Activate");
		AudioSource.PlayClipAtPoint(activateAudioClip, Camera.main.transform.position, activateAudioVolume);
	}

	void OnMouseExit () {
		StopCoroutine("Activate");
		StartCoroutine("Deactivate");
		AudioSource.PlayClipAtPoint(deactivateAudioClip, Camera.main.transform.position, deactivateAudioVolume);
	}
	
	IEnumerator Activate () {
		background.gameObject.SetActiveRecursively(true);
		float elapsed = 0;
		// Growth starts from the current scale, so an interrupted shrink continues without a jump.
		Vector3 currScale = background.transform.localScale;
		while (elapsed < activateLength) {
			background.transform.localScale = Vector3x.Berp(currScale, activatedSize, elapsed / activateLength);
			elapsed += Time.deltaTime;
			yield return 0;
		}
		// The loop usually ends with t below 1, so the exact size is set afterwards.
		background.transform.localScale = activatedSize;
	}
	
	IEnumerator Deactivate () {
		float elapsed = 0;
		Vector3 currScale = background.transform.localScale;
		// For example, activatedSize (2,1,1) and deactivatedSize 0.1 give a target of
		// (0.2,0.1,0.1).
		Vector3 desiredScale = activatedSize * deactivatedSize;
		while (elapsed < deactivateLength) {
			background.transform.localScale = Vector3.Lerp(currScale, desiredScale, elapsed / deactivateLength);
			elapsed += Time.deltaTime;
			yield return 0;
		}
		background.transform.localScale = desiredScale;
		background.gameObject.SetActiveRecursively(false);
	}
}
