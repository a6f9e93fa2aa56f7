using UnityEngine;
using Xunit;

public class SudokuSceneTests : Play
{
	[Fact]
	public void TheTrialCodeDialogOpensAtTheStart()
	{
		ToCodeDialog("Sudoku");
		Assert.Contains("Code Dialog/Code Later", Screen());
	}

	// Past the code dialog to a new board, the pointer off it, solved through the keys.
	void Solve()
	{
		ToCodeDialog("Sudoku");
		Run("click Code Later", "wait 3", "click New Game OK", "mouse 0 0", "wait 9");
		SudokuBoard board = SudokuManager.instance.board.board;
		// The cursor starts top left and snakes down the board; shift makes each digit a number, not a mark.
		for (int i = 0; i < 81; i++)
		{
			int r = i / 9, c = r % 2 == 0 ? i % 9 : 8 - i % 9;
			if (board.GetCell(r, c) == 0)
				Run("hold left shift", "key " + board.GetSolutionCell(r, c), "release left shift");
			Run(i % 9 == 8 ? "key down" : r % 2 == 0 ? "key right" : "key left");
		}
	}

	[Fact]
	public void AGameWonThroughTheSceneRecordsTheScoreTheHighScoreAndTheBrainUsageOnce()
	{
		Solve();
		Run("wait 12");

		int score = PlayerPrefs.GetInt("SudokuLastScore", 0);
		Assert.Contains("Final Score: Final Score: " + score.ToString("N0"), Screen());
		Assert.Equal(score, PlayerPrefs.GetInt("SudokuBestScore", -1));
		Assert.Equal(score, PlayerPrefs.GetInt("SudokuScore0", -1));
		Assert.Equal(-1, PlayerPrefs.GetInt("SudokuScore1", -1));
		Assert.Equal(1f + PlayerPrefs.GetFloat("SudokuLastBrainUsage", 0), PlayerPrefs.GetFloat("BrainUsage", 0), 4);
	}

	[Fact]
	public void QuittingJustAfterAWinSavesNoSolvedBoardToContinue()
	{
		Solve();
		Run("wait 1", "quit");
		Assert.Equal(0, PlayerPrefs.GetInt("SudokuSavedAvailable", 0));
	}
}
