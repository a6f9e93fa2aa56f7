using UnityEngine;
using System.Collections;

/// <summary>
/// A Remembrance card. A click turns it face up and hands it to the manager; the manager sends
/// OnMouseDown again to turn a mismatched card back face down.
/// </summary>
public class RemembranceCard : MonoBehaviour
{
	public int cardNumber;
	public bool locked;

	public Texture2D faceTexture;

	// The back is whatever the renderer shows when the card is dealt.
	private Texture backTexture;
	private bool faceUp;

	void Awake ()
	{
		backTexture = renderer.material.mainTexture;
	}

	void OnMouseDown ()
	{
		// Clicks count only while playing, and not while the manager holds every card locked.
		if (locked || StateManager.instance.State != States.Playing || RemembranceManager.instance.allCardsLocked)
			return;

		faceUp = !faceUp;
		renderer.material.mainTexture = faceUp ? faceTexture : backTexture;

		// Only a card turned face up goes to the manager, which locks it until its pair resolves.
		if (faceUp)
			RemembranceManager.instance.StartCoroutine("FlippedCard", this);
	}

	IEnumerator PseudoFlip ()
	{
		renderer.material.mainTexture = faceTexture;

		yield return new WaitForSeconds(2f);

		renderer.material.mainTexture = backTexture;
	}
}
