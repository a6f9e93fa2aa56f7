using UnityEngine;
using System.Collections;

/// <summary>
/// A timed pulse of a GUITexture: its colour goes to full brightness and back, while it is moved
/// by depth towards the front (0.0001 unless given; a negative depth keeps it behind its
/// neighbours). Highlight adds this component to the texture's object the first time; a new pulse
/// replaces the running one.
/// </summary>
public class GUITextureHighlight : MonoBehaviour
{
	Color normalColor;
	// How far the running pulse has moved the texture forward.
	float raised;

	public static void Highlight(GUITexture texture, float seconds)
	{
		Highlight(texture, seconds, 0.0001f);
	}

	public static void Highlight(GUITexture texture, float seconds, float depth)
	{
		GUITextureHighlight highlight = texture.GetComponent(typeof(GUITextureHighlight)) as GUITextureHighlight;
		if (highlight == null)
		{
			highlight = texture.gameObject.AddComponent(typeof(GUITextureHighlight)) as GUITextureHighlight;
		}
		highlight.StopAllCoroutines();
		highlight.StartCoroutine(highlight.Pulse(seconds, depth));
	}

	void Awake()
	{
		normalColor = guiTexture.color;
	}

	IEnumerator Pulse(float seconds, float depth)
	{
		Raise(depth);
		for (float time = 0; time < seconds; time += Time.deltaTime)
		{
			guiTexture.color = Color.Lerp(normalColor, Color.white, Mathf.Sin(Mathf.PI * time / seconds));
			yield return 0;
		}
		guiTexture.color = normalColor;
		Raise(0);
	}

	void Raise(float depth)
	{
		transform.position += new Vector3(0, 0, depth - raised);
		raised = depth;
	}
}
