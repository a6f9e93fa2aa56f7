/*
 * Draws a filled, smoothed line graph of score percentages straight through GL after the camera
 * renders. Start picks per-scene limits and then sets the setup flag. OnPostRender does nothing
 * until that flag is set. Each pair of neighbouring percentages becomes one segment of the graph.
 * The segment is cut into thin quads whose top edge eases between the two values through
 * TopInterpolation. Their bottom edge runs straight along y = -0.10 through BottomInterpolation.
 */
using UnityEngine;
using System.Collections;

public class Graph : MonoBehaviour {

	public Material material;
	private string gameNamePrefix;
	public GraphPopup graphPopupPrefab;
	public GUITexture graphDisplay;
	public Transform personalBestLine;
	public Vector3 vertexScale;
	public GameObject blankGraphAlert;

	private int smoothing;
	private int maxDisplayed;

	private float[] percentages;

	private float timer;
	private bool setup;
	private bool rendered;

	//Sets up the graph settings to match the game at hand
	IEnumerator Start () {
		// An unmatched scene leaves maxDisplayed and smoothing at 0, so OnPostRender draws
		// nothing.
		switch (Application.loadedLevelName) {
		
		case "ColorCross":
			gameNamePrefix = "CC";
			maxDisplayed = 8;
			smoothing = 12;
			break;

		case "HexTris":
			gameNamePrefix = "HT";
			maxDisplayed = 10;
			smoothing = 15;
			break;

		case "LightIt":
			gameNamePrefix = "LI";
			smoothing = 19;
			maxDisplayed = 15;
			break;

		case "Pipes":
			gameNamePrefix = "Pi";
			maxDisplayed = 18;
			smoothing = 19;
			break;
		}
		blankGraphAlert.SetActive(true);
		// The blank alert stays visible for one frame before the empty array is made.
		yield return null;
		percentages = new float[0];
		blankGraphAlert.SetActive(false);
		// Set last because OnPostRender reads percentages.Length, which is null until the line
		// above runs.
		setup = true;
	}
	
	void OnPostRender () {
		if (!setup) {
			return;
		}
		// For example, maxDisplayed 8 and 20 scores give 1 / min(7, 19) = 1/7, so 8 points span x
		// 0..1. The Max of 1 keeps zero or one score from dividing by zero or a negative number.
		float xIncrement = 1.0f / Mathf.Max(1.0f, Mathf.Min((float)maxDisplayed - 1f, (float)percentages.Length - 1f));
		
		material.SetPass(0); GL.PushMatrix();
		// LoadOrtho maps x and y 0..1 across the viewport, so the percentages are drawn as screen
		// fractions.
		GL.LoadOrtho();
		
		GL.Begin(GL.QUADS);
		
		// Stops at the second-to-last score since each quad strip joins point i to i+1, so fewer
		// than two scores draws nothing, and at most maxDisplayed points span the width.
		for (int i = 0; i < percentages.Length - 1 && i < maxDisplayed - 1; i++) {
			Vector3 currStart = new Vector3(i * xIncrement, percentages[i], 1);
			Vector3 currEnd = new Vector3((i + 1) * xIncrement, percentages[i + 1], 1);

			// The bottom edge sits just below the viewport so the fill reaches past its lower
			// border.
			Vector3 botCurrStart = new Vector3(i * xIncrement, -0.10f, 1);
			Vector3 botCurrEnd = new Vector3((i + 1) * xIncrement, -0.10f, 1);

			// Each segment is cut into smoothing quads.
			for (int j = 0; j < smoothing; j++) {
				// Vertices go top-left, top-right, bottom-right, bottom-left, with v 1 on top and
				// 0 below. Each slice maps the full texture width.
				GL.TexCoord2(0, 1);
				GL.Vertex(TopInterpolation(currStart, currEnd, (float)j / (float)smoothing));
				GL.TexCoord2(1, 1);
				GL.Vertex(TopInterpolation(currStart, currEnd, (float)(j + 1) / (float)smoothing));
				GL.TexCoord2(1, 0);
				GL.Vertex(BottomInterpolation(botCurrStart, botCurrEnd, (float)(j + 1) / (float)smoothing));
				GL.TexCoord2(0, 0);
				GL.Vertex(BottomInterpolation(botCurrStart, botCurrEnd, (float)j / (float)smoothing));
			}

		}
		
		GL.End();
		
		GL.PopMatrix();	
		rendered = true;
	}
	
	/// <summary>
	/// Only y is eased by Hermite; x stays linear so neighbouring slices share edges exactly.
	/// </summary>
	Vector3 TopInterpolation(Vector3 start, Vector3 end, float t) {
		Vector3 interp = new Vector3(
			Mathf.Lerp(start.x, end.x, t),
			Mathfx.Hermite(start.y, end.y, t),
			Mathf.Lerp(start.z, end.z, t)
		);
		return interp;
	}

	Vector3 BottomInterpolation(Vector3 start, Vector3 end, float t) {
		Vector3 interp = new Vector3(
			Mathf.Lerp(start.x, end.x, t),
			Mathf.Lerp(start.y, end.y, t),
			Mathf.Lerp(start.z, end.z, t)
		);
		return interp;
	}
}
