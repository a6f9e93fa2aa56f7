using UnityEngine;
using System.Collections;

/// <summary>
/// Board creation on the first reveal: the novas are laid around the clicked tile, never on it.
/// </summary>
public partial class NovaSweeperBoard : MonoBehaviour
{
	void CreateBoard(Point first)
	{
		tiles = new Tile[boardSize, boardSize];
		
		for(int i = 0; i < boardSize; i++)
			for(int j = 0; j < boardSize; j++)
				tiles[i,j] = new Tile(false, false);
		
		int placed = 0;
		while(placed < totalNovas)
		{
			int row = Random.Range(0, boardSize);
			int col = Random.Range(0, boardSize);
			
			if(tiles[row,col].hasNova || (row == first.row && col == first.col))
				continue;
			
			tiles[row,col].hasNova = true;
			placed++;
		}
		
		for(int i = 0; i < boardSize; i++)
			for(int j = 0; j < boardSize; j++)
				tiles[i,j].adjacentNovas = GetAdjacentNovasCount(i, j);
		
		boardCreated = true;
		
		// The first tile is safe, so this reveal always opens the board.
		Reveal(first.row, first.col);
		CheckGameOver();
	}
}
