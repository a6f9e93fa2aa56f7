using UnityEngine;

/// <summary>
/// The root of a board prefab. The game managers instantiate it and reach the board through it.
/// </summary>
public class BoardMover : MonoBehaviour {
	
	public SudokuBoardDisplay board;
}
