using UnityEngine;

/// <summary>
/// Fades its GUITexture in while Visible and out while not, up to the alpha set in the scene.
/// It starts hidden; the texture is disabled while fully faded out.
/// </summary>
public class GUITextureFader : MonoBehaviour
{
	const float fadeTime = 0.25f;
	bool visible;
	float shownAlpha;

	public bool Visible
	{
		get
		{
			return visible;
		}
		set
		{
			visible = value;
		}
	}

	void Awake()
	{
		shownAlpha = guiTexture.color.a;
		SetAlpha(0);
	}

	void Update()
	{
		float step = shownAlpha * Time.deltaTime / fadeTime;
		float alpha = guiTexture.color.a + (visible ? step : -step);
		SetAlpha(Mathf.Clamp(alpha, 0, shownAlpha));
	}

	void SetAlpha(float alpha)
	{
		Color color = guiTexture.color;
		color.a = alpha;
		guiTexture.color = color;
		guiTexture.enabled = alpha > 0;
	}
}
