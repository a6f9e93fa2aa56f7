/*
 * Gives the same letter-by-letter typing on the TextMesh cached in Awake: setting Text clears it
 * and restarts the Type coroutine.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(TextMesh))]
public class TextMeshTyper : MonoBehaviour
{
	private string text;
	public string Text
	{
		get { return text; }
		set { 
			text = value; 
			textMesh.text = "";
			letters = 0;
			StopCoroutine("Type");
			StartCoroutine("Type");
		}
	}

	public float lettersPerSecondToFillIn = 60;
	private float letters;
	
	private TextMesh textMesh;

	void Awake ()
	{
		textMesh = GetComponent(typeof(TextMesh)) as TextMesh;
	}
	
	IEnumerator Type()
	{
		// A null Text leaves the mesh blank and ends the coroutine at once.
		if (text == null)
		{
			yield break;
		}

		while (letters < text.Length)
		{
			letters += lettersPerSecondToFillIn * Time.deltaTime;
			int lettersToDisplay = (int)letters;
			
			if (lettersToDisplay > text.Length)
			{
				lettersToDisplay = text.Length;
			}
			
			textMesh.text = text.Substring(0, lettersToDisplay);

			yield return (0);
		}

		// Makes sure the whole string shows once the counter passes its length.
		textMesh.text = text;
	}


}
