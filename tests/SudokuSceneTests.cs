using UnityEngine;
using Xunit;

public class SudokuSceneTests : Play
{
	[Fact]
	public void AGameWonThroughTheSceneRecordsTheScoreTheHighScoreAndTheBrainUsageOnce()
	{
		Start("Sudoku", "wait 9", "click New Game OK", "wait 9");
		SudokuBoard board = SudokuManager.instance.board.board;
		// The cursor starts top left and snakes down the board; shift makes each digit a number, not a mark.
		for (int i = 0; i < 81; i++)
		{
			int r = i / 9, c = r % 2 == 0 ? i % 9 : 8 - i % 9;
			if (board.GetCell(r, c) == 0)
				Run("hold left shift", "key " + board.GetSolutionCell(r, c), "release left shift");
			Run(i % 9 == 8 ? "key down" : r % 2 == 0 ? "key right" : "key left");
		}
		Run("wait 12");

		int score = PlayerPrefs.GetInt("SudokuLastScore", 0);
		Assert.Contains("Final Score: Final Score: " + score.ToString("N0"), Screen());
		Assert.Equal(score, PlayerPrefs.GetInt("SudokuBestScore", -1));
		Assert.Equal(score, PlayerPrefs.GetInt("SudokuScore0", -1));
		Assert.Equal(-1, PlayerPrefs.GetInt("SudokuScore1", -1));
		Assert.Equal(1f + PlayerPrefs.GetFloat("SudokuLastBrainUsage", 0), PlayerPrefs.GetFloat("BrainUsage", 0), 4);
	}
}
