/*
 * Spawns the board prefab that matches the chosen difficulty at this object's position, using the
 * small board for unknown values, and registers it with the manager. It then asks the board to
 * move to the foreground and plays the woosh after wooshDelay.
 */
using UnityEngine;
using System.Collections;

public class NovaSweeperMaker : MonoBehaviour
{
	public NovaSweeperBoard smallBoardPrefab;
	public NovaSweeperBoard mediumBoardPrefab;
	public NovaSweeperBoard largeBoardPrefab;

	public AudioClip woosh;
	public float wooshVolume = 1.0f;
	public float wooshDelay = 0.4f;
	// Use this for initialization
	IEnumerator Start ()
	{
		NovaSweeperManager.Difficulty diff = NovaSweeperManager.instance.difficulty;

		NovaSweeperBoard prefab;

		switch(diff)
		{
		case NovaSweeperManager.Difficulty.Satellite:
			prefab = smallBoardPrefab;
			break;
		case NovaSweeperManager.Difficulty.Moon:
			prefab = mediumBoardPrefab;
			break;
		case NovaSweeperManager.Difficulty.Lunatic:
			prefab = largeBoardPrefab;
			break;
		default:
			prefab = smallBoardPrefab;
			break;
		}

		NovaSweeperBoard board = Instantiate(prefab, transform.position, transform.rotation) as NovaSweeperBoard;

		NovaSweeperManager.instance.board = board;

		board.gameObject.SendMessage("MoveTo", new MovementData(null, "Foreground", 1.5f, InterpolationType.Sinusoidal, 0.00f, true, false));

		// The woosh starts wooshDelay seconds into the board's 1.5 second move.
		yield return new WaitForSeconds(wooshDelay);

		AudioSourcex.PlayClipAtTransform(woosh, Camera.main.transform, wooshVolume);
	}
	
}
