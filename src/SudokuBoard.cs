using UnityEngine;
using System.Collections;
using System.Text;

/// <summary>
/// One game of Sudoku: the solution, the givens, the player's numbers and pencil marks, the move
/// history and the elapsed time. A puzzle is made by clearing the cells of a random full grid in
/// random order, each only while the puzzle keeps exactly one solution. Cells are row*9+col.
/// </summary>
public class SudokuBoard {
	
	public enum Difficulty { EASY, MEDIUM, HARD }
	
	public struct Point {
		public int row;
		public int col;
		
		public Point(int row, int col) {
			this.row = row;
			this.col = col;
		}
	}
	
	public float time;
	
	int[] solution;
	int[] puzzle;
	int[] cells;
	// Bit n set means pencil mark n.
	int[] marks = new int[81];
	
	// Each move changes one cell: {index, old number, old marks, new number, new marks}.
	ArrayList undo = new ArrayList();
	ArrayList redo = new ArrayList();
	
	/// <summary>
	/// EASY keeps 36 givens and MEDIUM clears as many as it can; both are solved by singles alone
	/// and rate 100. HARD clears as many as uniqueness allows and is kept only when singles are
	/// not enough, so it rates more.
	/// </summary>
	public SudokuBoard(Difficulty difficulty) {
		int rating;
		do {
			solution = new int[81];
			Fill(0);
			puzzle = (int[])solution.Clone();
			int givens = 81;
			foreach(int i in Shuffled(81)) {
				if(difficulty == Difficulty.EASY && givens <= 36)
					break;
				puzzle[i] = 0;
				// A puzzle that singles solve has one solution, so only HARD needs the count.
				if(difficulty == Difficulty.HARD ? CountSolutions(puzzle, 2) == 1 : Rate(puzzle) == 100)
					givens--;
				else
					puzzle[i] = solution[i];
			}
			rating = Rate(puzzle);
		} while(difficulty == Difficulty.HARD && rating == 100);
		
		cells = (int[])puzzle.Clone();
		SudokuBoardDisplay.TotalDifficulty = rating;
	}
	
	/// <summary>
	/// Continues the game that Save stored.
	/// </summary>
	public SudokuBoard(bool saved) {
		solution = Load("SudokuSavedSolution");
		puzzle = Load("SudokuSavedPuzzle");
		cells = Load("SudokuSavedCells");
		marks = Load("SudokuSavedMarks");
		time = PlayerPrefs.GetFloat("SudokuSavedTime", 0);
	}
	
	public void Save() {
		PlayerPrefs.SetString("SudokuSavedSolution", string.Join(",", solution));
		PlayerPrefs.SetString("SudokuSavedPuzzle", string.Join(",", puzzle));
		PlayerPrefs.SetString("SudokuSavedCells", string.Join(",", cells));
		PlayerPrefs.SetString("SudokuSavedMarks", string.Join(",", marks));
		PlayerPrefs.SetFloat("SudokuSavedTime", time);
		PlayerPrefs.SetInt("SudokuSavedAvailable", 1);
	}
	
	static int[] Load(string key) {
		string[] parts = PlayerPrefs.GetString(key).Split(',');
		int[] values = new int[81];
		for(int i = 0; i < 81; i++)
			values[i] = int.Parse(parts[i]);
		return values;
	}
	
	static int[] Shuffled(int count) {
		int[] a = new int[count];
		for(int i = 0; i < count; i++)
			a[i] = i;
		for(int i = count-1; i > 0; i--) {
			int j = Random.Range(0, i+1);
			int t = a[i]; a[i] = a[j]; a[j] = t;
		}
		return a;
	}
	
	// Fills the solution from cell i on with random digits, backtracking where none fits.
	bool Fill(int i) {
		if(i == 81)
			return true;
		int allowed = Candidates(solution, i);
		foreach(int d in Shuffled(9)) {
			if((allowed >> (d+1) & 1) != 0) {
				solution[i] = d+1;
				if(Fill(i+1))
					return true;
			}
		}
		solution[i] = 0;
		return false;
	}
	
	// The digits that row, column and box leave open for cell i, as bits 1 to 9.
	static int Candidates(int[] g, int i) {
		int r = i/9, c = i%9, box = r/3*27 + c/3*3, used = 0;
		for(int k = 0; k < 9; k++)
			used |= 1 << g[r*9+k] | 1 << g[k*9+c] | 1 << g[box + k/3*9 + k%3];
		return 0x3FE & ~used;
	}
	
	static int Bits(int m) {
		int n = 0;
		for(; m != 0; m &= m-1)
			n++;
		return n;
	}
	
	// Counts the solutions of g up to limit, trying the cell with the fewest candidates first.
	static int CountSolutions(int[] g, int limit) {
		int best = -1, bestMask = 0, bestCount = 10;
		for(int i = 0; i < 81 && bestCount > 1; i++) {
			if(g[i] != 0)
				continue;
			int m = Candidates(g, i);
			if(Bits(m) < bestCount) {
				best = i;
				bestMask = m;
				bestCount = Bits(m);
			}
		}
		if(best == -1)
			return 1;
		int count = 0;
		for(int d = 1; d <= 9 && count < limit; d++) {
			if((bestMask >> d & 1) != 0) {
				g[best] = d;
				count += CountSolutions(g, limit - count);
			}
		}
		g[best] = 0;
		return count;
	}
	
	// Cell k of unit u: rows 0-8, columns 9-17, boxes 18-26.
	static int UnitCell(int u, int k) {
		if(u < 9)
			return u*9 + k;
		if(u < 18)
			return k*9 + u-9;
		u -= 18;
		return u/3*27 + u%3*3 + k/3*9 + k%3;
	}
	
	/// <summary>
	/// Solves the puzzle with naked and hidden singles. Where they are stuck it takes the cell with
	/// the fewest candidates from the solution, which adds 50 to the rating of 100.
	/// </summary>
	int Rate(int[] puzzleToRate) {
		int[] g = (int[])puzzleToRate.Clone();
		int[] cand = new int[81];
		int rating = 100;
		while(true) {
			bool progress = false;
			int open = -1;
			for(int i = 0; i < 81; i++) {
				cand[i] = g[i] == 0 ? Candidates(g, i) : 0;
				if(g[i] == 0 && (open == -1 || Bits(cand[i]) < Bits(cand[open])))
					open = i;
			}
			if(open == -1)
				return rating;
			// The candidates are not updated within a pass; they only shrink, so every single
			// found is still the solution's digit.
			for(int i = 0; i < 81; i++) {
				if(Bits(cand[i]) == 1) {
					g[i] = solution[i];
					progress = true;
				}
			}
			for(int u = 0; u < 27; u++) {
				for(int d = 1; d <= 9; d++) {
					int places = 0, at = -1;
					for(int k = 0; k < 9; k++) {
						if((cand[UnitCell(u, k)] >> d & 1) != 0) {
							places++;
							at = UnitCell(u, k);
						}
					}
					if(places == 1) {
						g[at] = solution[at];
						progress = true;
					}
				}
			}
			if(!progress) {
				g[open] = solution[open];
				rating += 50;
			}
		}
	}
	
	public int GetCell(int row, int col) {
		return cells[row*9+col];
	}
	
	public int GetSolutionCell(int row, int col) {
		return solution[row*9+col];
	}
	
	public bool Completed() {
		for(int i = 0; i < 81; i++)
			if(cells[i] != solution[i])
				return false;
		return true;
	}
	
	public void Solve() {
		cells = (int[])solution.Clone();
	}
	
	// Records a change to cell i as one move; a change to nothing is not recorded.
	void Move(int i, int number, int cellMarks) {
		if(cells[i] == number && marks[i] == cellMarks)
			return;
		undo.Add(new int[] {i, cells[i], marks[i], number, cellMarks});
		redo.Clear();
		cells[i] = number;
		marks[i] = cellMarks;
	}
	
	public void DoCellMove(int row, int col, int number) {
		int i = row*9+col;
		if(puzzle[i] == 0)
			Move(i, number, marks[i]);
	}
	
	/// <summary>
	/// The display passes the selected cell even when the pointer is off the board; such a cell
	/// is ignored.
	/// </summary>
	public void DeleteCellMove(int row, int col) {
		if(row < 0 || row > 8 || col < 0 || col > 8)
			return;
		DoCellMove(row, col, 0);
	}
	
	/// <summary>
	/// Toggles pencil mark n of an empty cell.
	/// </summary>
	public void DoMarkerMove(int row, int col, int n) {
		int i = row*9+col;
		if(cells[i] == 0)
			Move(i, 0, marks[i] ^ 1 << n);
	}
	
	// Moves the last move of from to to, setting its old (offset 0) or new (offset 2) values.
	ArrayList Step(ArrayList from, ArrayList to, int offset) {
		ArrayList changed = new ArrayList();
		if(from.Count == 0)
			return changed;
		int[] move = (int[])from[from.Count-1];
		from.RemoveAt(from.Count-1);
		to.Add(move);
		cells[move[0]] = move[1+offset];
		marks[move[0]] = move[2+offset];
		changed.Add(new Point(move[0]/9, move[0]%9));
		return changed;
	}
	
	ArrayList StepAll(ArrayList from, ArrayList to, int offset) {
		ArrayList changed = new ArrayList();
		while(from.Count > 0)
			foreach(Point p in Step(from, to, offset))
				if(!changed.Contains(p))
					changed.Add(p);
		return changed;
	}
	
	public ArrayList DoUndo() {
		return Step(undo, redo, 0);
	}
	
	public ArrayList DoUndoAll() {
		return StepAll(undo, redo, 0);
	}
	
	public ArrayList DoRedo() {
		return Step(redo, undo, 2);
	}
	
	public ArrayList DoRedoAll() {
		return StepAll(redo, undo, 2);
	}
	
	/// <summary>
	/// The first cell, row by row, that is empty or wrong; row -1 when there is none.
	/// </summary>
	public Point GetNextHintLocation() {
		for(int i = 0; i < 81; i++)
			if(cells[i] != solution[i])
				return new Point(i/9, i%9);
		return new Point(-1, -1);
	}
	
	/// <summary>
	/// Puts the solution's digit in the cell as an undoable move. A hint costs 600 seconds, as a
	/// wrong number does.
	/// </summary>
	public void PerformHintAtLocation(Point p) {
		int i = p.row*9+p.col;
		Move(i, solution[i], marks[i]);
		time += 600;
	}
	
	public string PiecesToString() {
		return NumbersToString(false);
	}
	
	public string GivensToString() {
		return NumbersToString(true);
	}
	
	string NumbersToString(bool givens) {
		StringBuilder s = new StringBuilder();
		for(int i = 0; i < 81; i++) {
			s.Append(cells[i] != 0 && (puzzle[i] != 0) == givens ? (char)('0'+cells[i]) : ' ');
			if(i%9 == 8)
				s.Append('\n');
		}
		return s.ToString();
	}
	
	public string GetMarkerString() {
		return MarksToString(marks);
	}
	
	public string GetAutoMarkString() {
		int[] auto = new int[81];
		for(int i = 0; i < 81; i++)
			if(cells[i] == 0)
				auto[i] = Candidates(cells, i);
		return MarksToString(auto);
	}
	
	// 27 lines of 27: each cell is a 3 by 3 block with mark 1 top left and 9 bottom right. Filled
	// cells show no marks.
	string MarksToString(int[] m) {
		StringBuilder s = new StringBuilder();
		for(int r = 0; r < 27; r++) {
			for(int c = 0; c < 27; c++) {
				int i = r/3*9 + c/3, n = r%3*3 + c%3 + 1;
				s.Append(cells[i] == 0 && (m[i] >> n & 1) != 0 ? (char)('0'+n) : ' ');
			}
			s.Append('\n');
		}
		return s.ToString();
	}
}
