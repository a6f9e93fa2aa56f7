using UnityEngine;
using System.Collections;

/// <summary>
/// Sends answerNumber to FallacyManager when a click is pressed and released over the button during
/// play, then pulses a particle emitter.
/// </summary>
public class FallacyButton : MonoBehaviour {
	public int answerNumber;
	public ParticleEmitter emitter;
	
	/// <summary>
	/// Cleared when the pointer leaves or the game leaves Playing, so a release after either is not
	/// taken as an answer.
	/// </summary>
	private bool inside = true;
	
	void OnMouseUp() {
		if (inside) {
			PlayerPressed();
		}
		AudioManager.instance.PlayMouseDownSound();
	}
	void OnMouseDown() {
		AudioManager.instance.PlayMouseDownSound();
		inside = true;
	}
	void OnMouseExit() {
		inside = false;
	}

	void PlayerPressed() {
		if (FallacyManager.instance.AwaitingInput && StateManager.instance.State == States.Playing) {
			FallacyManager.instance.ChoseAnswer(answerNumber);
			StartCoroutine("Emit");
		}
	}
	
	/// <summary>
	/// Emits for about 0.05 seconds, giving a single short burst.
	/// </summary>
	IEnumerator Emit () {
		emitter.emit = true;
		yield return new WaitForSeconds(0.05f);
		emitter.emit = false;
	}
	
	void Update () {
		if (StateManager.instance.State != States.Playing) {
			inside = false;
		}
	}
}
