/*
 * While the pointer hovers during play, shows this entry's fallacy name and description over an
 * overlay with a random clip and a highlight; leaving hides it.
 */
using UnityEngine;

public class EncyclopediaWidget : MonoBehaviour {
	public GUITextureFader overlay;
	public GUITextTyper title;
	public GUITextTyper body;
	public AudioClip[] clips;
	public int fallacyNumber = 0;
	
	void OnMouseEnter() {
		if (StateManager.instance.State != States.Playing) { return; }
		overlay.Visible = true;
		// Integer Random.Range excludes the upper bound, so three clips give index 0 to 2; clips
		// needs at least one entry.
		overlay.audio.clip = clips[Random.Range(0, clips.Length)];
		if (!overlay.audio.isPlaying) { overlay.audio.Play (); }
		title.guiText.enabled = true;
		body.guiText.enabled = true;
		
		title.Text = FallacyData.instance.Fallacies[fallacyNumber].Name;
		body.Text = FallacyData.instance.Fallacies[fallacyNumber].Description;
		GUITextureHighlight.Highlight(GetComponent(typeof(GUITexture)) as GUITexture, 1.5f, -0.0001f);
		AudioManager.instance.PlayDialogActivateSound();  // slightly bright...
	}
	
	void OnMouseExit() {
		// The sound plays only when the overlay was shown, so leaving after an ignored hover is
		// silent.
		if (overlay.Visible) {
			AudioManager.instance.PlayDialogDeactivateSound();  // slightly bright...
		}
		overlay.Visible = false;
		title.guiText.enabled = false;
		body.guiText.enabled = false;
	}
}
