/*
 * Types assigned text onto the GUIText: setting Text clears it and restarts Type, which lengthens
 * the shown prefix each frame.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(GUIText))]
public class GUITextTyper : MonoBehaviour
{
	private string text;
	public string Text
	{
		get { return text; }
		set { 
			text = value; 
			guiText.text = "";
			letters = 0;
			StopCoroutine("Type");
			StartCoroutine("Type");
		}
	}

	public float lettersPerSecondToFillIn = 60;
	private float letters;

	IEnumerator Type()
	{
		while (letters < text.Length)
		{
			// Fractions carry over in the float, so 60 letters per second at 0.02-second frames
			// adds 1.2 letters per frame.
			letters += lettersPerSecondToFillIn * Time.deltaTime;
			int lettersToDisplay = (int)letters;
			
			if (lettersToDisplay > text.Length)
			{
				lettersToDisplay = text.Length;
			}
			
			guiText.text = text.Substring(0, lettersToDisplay);

			yield return (0);
		}

		guiText.text = text;
	}


}
