using UnityEngine;
using System.Collections;

/// <summary>
/// A timed pulse of a GUIText: its colour goes to yellow and back. Highlight adds this component
/// to the text's object the first time; a new pulse replaces the running one.
/// </summary>
public class GUITextHighlight : MonoBehaviour
{
	Color normalColor;

	public static void Highlight(GUIText text, float seconds)
	{
		GUITextHighlight highlight = text.GetComponent(typeof(GUITextHighlight)) as GUITextHighlight;
		if (highlight == null)
		{
			highlight = text.gameObject.AddComponent(typeof(GUITextHighlight)) as GUITextHighlight;
		}
		highlight.StopCoroutine("Pulse");
		highlight.StartCoroutine("Pulse", seconds);
	}

	void Awake()
	{
		normalColor = guiText.material.color;
	}

	IEnumerator Pulse(float seconds)
	{
		for (float time = 0; time < seconds; time += Time.deltaTime)
		{
			guiText.material.color = Color.Lerp(normalColor, Color.yellow, Mathf.Sin(Mathf.PI * time / seconds));
			yield return 0;
		}
		guiText.material.color = normalColor;
	}
}
