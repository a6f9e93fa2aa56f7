/*
 * Tests SudokuBoard directly. Givens turns the board's givens into 81 ints, and Count, a
 * backtracking solver that uses Fits, checks that each generated puzzle has a single solution
 * matching the board's own. The other tests cover cell and marker moves with undo and redo, hints,
 * and saving and continuing a board.
 */
using System;
using UnityEngine;
using Xunit;

public class SudokuTests
{
	static int[] Givens(SudokuBoard board)
	{
		// With newlines removed there are 81 characters, a space for an empty cell and a digit
		// otherwise, so '7' - '0' gives 7.
		string s = board.GivensToString().Replace("\n", "");
		int[] g = new int[81];
		for (int i = 0; i < 81; i++)
			g[i] = s[i] == ' ' ? 0 : s[i] - '0';
		return g;
	}

	/// <summary>
	/// Checks the row, the column and the 3 by 3 box. For i = 40 (row 4, column 4) the box starts
	/// at (3, 3), and k = 4 reaches (3 + 1) * 9 + 3 + 1 = 40. Callers pass only empty cells, so the
	/// cell itself never matches d.
	/// </summary>
	static bool Fits(int[] g, int i, int d)
	{
		int r = i / 9, c = i % 9;
		for (int k = 0; k < 9; k++)
			if (g[r * 9 + k] == d || g[k * 9 + c] == d || g[(r / 3 * 3 + k / 3) * 9 + c / 3 * 3 + k % 3] == d)
				return false;
		return true;
	}

	// Counts solutions up to two, trying the cell with the fewest digits that fit first; the last
	// one found is left in solved.
	static int Count(int[] g, int[] solved)
	{
		int best = -1, fewest = 10;
		for (int i = 0; i < 81; i++)
		{
			int fit = 0;
			for (int d = 1; d <= 9 && g[i] == 0; d++)
				if (Fits(g, i, d))
					fit++;
			// A cell with no fitting digit has fit 0 and is chosen; the loop below tries no digit,
			// so that branch returns 0.
			if (g[i] == 0 && fit < fewest)
			{
				best = i;
				fewest = fit;
			}
		}
		// No empty cell is left, so g is a full solution; it is copied out before later tries
		// change g.
		if (best < 0)
		{
			g.CopyTo(solved, 0);
			return 1;
		}
		int n = 0;
		// Stops trying digits once two solutions are found, which is enough to show that the
		// puzzle is not unique.
		for (int d = 1; d <= 9 && n < 2; d++)
		{
			if (Fits(g, best, d))
			{
				g[best] = d;
				n += Count(g, solved);
				// Clearing the cell after each try leaves g as it was when this call returns.
				g[best] = 0;
			}
		}
		return n;
	}

	[Theory]
	[InlineData(SudokuBoard.Difficulty.EASY)]
	[InlineData(SudokuBoard.Difficulty.MEDIUM)]
	[InlineData(SudokuBoard.Difficulty.HARD)]
	public void EachDifficultyMakesAPuzzleWithOneSolutionThatAgreesWithItsGivens(SudokuBoard.Difficulty difficulty)
	{
		SudokuBoard board = new SudokuBoard(difficulty);
		int[] solved = new int[81];
		Assert.Equal(1, Count(Givens(board), solved));
		for (int i = 0; i < 81; i++)
			Assert.Equal(solved[i], board.GetSolutionCell(i / 9, i % 9));
		// Read right after building the board, the static total is expected to exceed 100 for HARD
		// only.
		Assert.Equal(difficulty == SudokuBoard.Difficulty.HARD, SudokuBoardDisplay.TotalDifficulty > 100);
	}

	[Fact]
	public void MovesAndMarksUndoAndRedo()
	{
		SudokuBoard board = new SudokuBoard(SudokuBoard.Difficulty.EASY);
		int[] g = Givens(board);
		int a = Array.IndexOf(g, 0), b = Array.IndexOf(g, 0, a + 1), given = Array.FindIndex(g, v => v != 0);
		// g % 9 + 1 is always a different digit (9 gives 1, 5 gives 6), and the given must ignore
		// the move.
		board.DoCellMove(given / 9, given % 9, g[given] % 9 + 1);
		Assert.Equal(g[given], board.GetCell(given / 9, given % 9));

		board.DoCellMove(a / 9, a % 9, 5);
		board.DoMarkerMove(b / 9, b % 9, 7);
		string marked = board.GetMarkerString();
		// Mark 7 is the bottom-left slot of the cell's 3 by 3 block; each line is 27 slots and "\n".
		Assert.Equal('7', marked[(b / 9 * 3 + 2) * 28 + b % 9 * 3]);

		// Undo returns the cells it changed: here only the marked cell b.
		Assert.Equal(new SudokuBoard.Point(b / 9, b % 9), (SudokuBoard.Point)Assert.Single(board.DoUndo()));
		Assert.DoesNotContain("7", board.GetMarkerString());
		board.DoUndo();
		Assert.Equal(0, board.GetCell(a / 9, a % 9));

		// Both the cell move and the marker move are redone, one entry each.
		Assert.Equal(2, board.DoRedoAll().Count);
		Assert.Equal(5, board.GetCell(a / 9, a % 9));
		Assert.Equal(marked, board.GetMarkerString());
		Assert.Equal(2, board.DoUndoAll().Count);
		Assert.Equal(0, board.GetCell(a / 9, a % 9));

		// A new move drops what was left to redo.
		board.DoCellMove(a / 9, a % 9, 6);
		Assert.Empty(board.DoRedo());
	}

	[Fact]
	public void AHintFillsTheRightCell()
	{
		SudokuBoard board = new SudokuBoard(SudokuBoard.Difficulty.EASY);
		int a = Array.IndexOf(Givens(board), 0);
		// Puts a wrong digit into the first empty cell, using the same % 9 + 1 shift, so the hint
		// must point there.
		board.DoCellMove(a / 9, a % 9, board.GetSolutionCell(a / 9, a % 9) % 9 + 1);

		SudokuBoard.Point hint = board.GetNextHintLocation();
		Assert.Equal(new SudokuBoard.Point(a / 9, a % 9), hint);
		board.PerformHintAtLocation(hint);
		Assert.Equal(board.GetSolutionCell(a / 9, a % 9), board.GetCell(a / 9, a % 9));
		Assert.Equal(600f, board.time);

		board.Solve();
		Assert.True(board.Completed());
		// With nothing left to fill, the hint location has row -1.
		Assert.Equal(-1, board.GetNextHintLocation().row);
	}

	[Fact]
	public void SaveThenContinueGivesBackTheBoardAndTheTime()
	{
		SudokuBoard board = new SudokuBoard(SudokuBoard.Difficulty.MEDIUM);
		int[] g = Givens(board);
		int a = Array.IndexOf(g, 0), b = Array.IndexOf(g, 0, a + 1);
		board.DoCellMove(a / 9, a % 9, 3);
		board.DoMarkerMove(b / 9, b % 9, 4);
		board.time = 123.5f;
		board.Save();

		// true builds the board from the saved data rather than a new puzzle.
		SudokuBoard continued = new SudokuBoard(true);
		Assert.Equal(1, PlayerPrefs.GetInt("SudokuSavedAvailable", 0));
		Assert.Equal(board.GivensToString(), continued.GivensToString());
		Assert.Equal(board.PiecesToString(), continued.PiecesToString());
		Assert.Equal(board.GetMarkerString(), continued.GetMarkerString());
		Assert.Equal(123.5f, continued.time);
		// Solving both and comparing the results shows that the saved board kept the same
		// solution.
		continued.Solve();
		board.Solve();
		Assert.Equal(board.PiecesToString(), continued.PiecesToString());
	}
}
