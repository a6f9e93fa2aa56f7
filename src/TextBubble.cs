using UnityEngine;

/// <summary>
/// A speech bubble: Set shows the text on its GUIText or TextMesh at the tracked transform for
/// duration seconds, then the bubble destroys itself; "Skip" destroys it at once.
/// </summary>
public class TextBubble : MonoBehaviour
{
	public Transform thingToTrack;

	public void Set(Transform track, string text, float duration)
	{
		thingToTrack = track;
		if (guiText)
			guiText.text = text;
		else
			(GetComponent(typeof(TextMesh)) as TextMesh).text = text;
		Follow();
		Destroy(gameObject, duration);
	}

	void Update()
	{
		Follow();
	}

	// A GUIText sits at the tracked transform's viewport point, a TextMesh at its position.
	void Follow()
	{
		if (guiText)
			transform.position = Camera.main.WorldToViewportPoint(thingToTrack.position);
		else
			transform.position = thingToTrack.position;
	}

	void Skip()
	{
		Destroy(gameObject);
	}
}
