/*
 * Fades this object's light colour and a named material colour between a captured day colour and
 * nightColor, one step per frame.
 */
using UnityEngine;
using System.Collections;

public class NightMaterialFader : MonoBehaviour {
	public Color dayColor;
	public Color nightColor;
	public bool autosetDayColor = true;
	
	public string colorName = "_Emission";
	
	/// <summary>
	/// Waits 0.1 seconds before reading the day colour; when both a light and a renderer exist, the
	/// material colour is read last and wins.
	/// </summary>
	IEnumerator Start() {
		if (autosetDayColor) {
			yield return new WaitForSeconds(0.1f);
			if (light) {
				dayColor = light.color;
			}
			if (renderer != null && renderer.material != null) {
				dayColor = renderer.material.GetColor(colorName);
			}
		}
	}
	/// <summary>
	/// speed is a duration in seconds: each frame blends by elapsed time over speed, so a speed of
	/// 2 is a quarter done after 0.5 seconds. The fade starts from the current colour, with the
	/// material's taking precedence, and a speed of zero or less skips straight to the final
	/// assignment.
	/// </summary>
	IEnumerator FadeToNight (float speed) {
		float count = 0;
		Color start = Color.black;
		Color end = nightColor;
		if (light) {
			start = light.color;
		}
		if (renderer != null && renderer.material != null) {
			start = renderer.material.GetColor(colorName);
		}
		while (count < speed) {
			if (light) {
				light.color = Colorx.Slerp(start, end, count / speed);
			}
			if (renderer != null && renderer.material != null) {
				renderer.material.SetColor(colorName, Colorx.Slerp(start, end, count / speed));
			}
			count += Time.deltaTime;
			yield return 0;
		}
		// The loop ends before the blend reaches 1, so the light is set to the end colour exactly.
		if (light) {
			light.color = end;
		}
			if (renderer != null && renderer.material != null) {
				renderer.material.SetColor(colorName, Colorx.Slerp(start, end, count / speed));
			}
	}
	/// <summary>
	/// Mirrors FadeToNight but ends at dayColor.
	/// </summary>
	IEnumerator FadeToDay (float speed) {
		float count = 0;
		Color start = Color.black;
		Color end = dayColor;
		if (light) {
			start = light.color;
		}
		if (renderer != null && renderer.material != null) {
			start = renderer.material.GetColor(colorName);
		}
		while (count < speed) {
			if (light) {
				light.color = Colorx.Slerp(start, end, count / speed);
			}
			if (renderer != null && renderer.material != null) {
				renderer.material.SetColor(colorName, Colorx.Slerp(start, end, count / speed));
			}
			count += Time.deltaTime;
			yield return 0;
		}
		if (light) {
			light.color = end;
		}
		if (renderer != null && renderer.material != null) {
			renderer.material.SetColor(colorName, Colorx.Slerp(start, end, count / speed));
		}
	}
}
