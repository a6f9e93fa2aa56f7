// The scene "Sudoku": the board prefab, the asteroids, the sun and the history and hint buttons on the shared parts.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static void Sudoku()
	{
		GameObject manager = Shared("Sudoku", new[] { "InitiateNewGame", "DoneNewGame" }, Customs());
		var sudoku = Add<SudokuManager>(manager);
		var ui = Add<SudokuUIManager>(manager);
		// Filled inside the dialog callback; the checkbox assignments below need that callback to
		// have run by the time Dialogs returns.
		ToggleButton[] boxes = null;
		Wire(ui, Dialogs(manager, d =>
		{
			ui.difficultyText = Text("Difficulty", d, 0.5f, 0.75f);
			Button("Easier", d, 0.3f, 0.75f, manager, "NewGamePreviousDifficultyPressed", States.NewGameDialog);
			Button("Harder", d, 0.7f, 0.75f, manager, "NewGameNextDifficultyPressed", States.NewGameDialog);
			// Five toggles stack down from 0.65 in steps of 0.07, the last at 0.37. Each sends
			// "NewGame" plus its name without spaces plus "Pressed", e.g.
			// "NewGameShowErrorsPressed".
			boxes = new[] { "Highlight Guides", "Show Errors", "Auto Mark", "Allow Hints", "Continue" }.Select((n, i) =>
				Toggle(n, d, 0.5f, 0.65f - i * 0.07f, manager, "NewGame" + n.Replace(" ", "") + "Pressed", States.NewGameDialog)).ToArray();
		}));
		// The indices follow the order of the names above.
		ui.highlightGuidesCheckbox = boxes[0];
		ui.showErrorsCheckbox = boxes[1];
		ui.autoMarkCheckbox = boxes[2];
		ui.allowHintsCheckbox = boxes[3];
		ui.continueGameCheckbox = boxes[4];
		Button("Undo Button", null, 0.92f, 0.6f, manager, "UndoButtonPressed", States.Playing);
		Button("Redo Button", null, 0.92f, 0.5f, manager, "RedoButtonPressed", States.Playing);
		Button("Hint Button", null, 0.92f, 0.4f, manager, "HintButtonPressed", States.Playing);

		Text("Time", null, 0.8f, 0.97f).gameObject.tag = "Time Object";
		sudoku.brainUsageObject = Text("IQ Score", null, 0.5f, 0.97f);
		sudoku.brainUsageObject.gameObject.tag = "IQ Score Object";
		sudoku.congratsObject = Congratulations("Solved!").gameObject;

		var sun = Model("Sun", null, 12f, 8f, 5f).gameObject;
		sudoku.sunFly = Fly(sun, sun.transform.localPosition, new Vector3(6f, 3f, 5f));
		sudoku.fullAsteroid = Model("Full Asteroid", null, 0f, 0f, 1f).transform;
		sudoku.gameAsteroid = Place("Game Asteroid", null, 0f, 0f);
		sudoku.asteroidLightningTarget = Place("Asteroid Lightning Target", null, 0f, 0f);
		sudoku.asteroidLightningEmitter = Lightning("Asteroid Lightning");
		sudoku.hintLightningEmitter = Lightning("Hint Lightning");
		sudoku.fireworksGuns = Fireworks("Fireworks");
		sudoku.hintEffect = Host.MakePrefab(Make("Hint Effect"));
		sudoku.historyChangeEffect = Host.MakePrefab(Make("History Change Effect"));
		sudoku.boardDiscardHalfPrefab = Host.MakePrefab(Make("Board Discard Half").transform);
		sudoku.undoCrumb = Crumb("undo");
		sudoku.redoCrumb = Crumb("redo");
		sudoku.hintCrumb = Crumb("hint");
		sudoku.floatAwayCrumb = Crumb("float away");
		sudoku.floatInCrumb = Crumb("float in");

		// The board spans 8 units about its root: on screen x 204-819 and y 77-691, a cell about 68 pixels.
		var board = Add<BoardMover>(Make("Board"));
		var display = board.board = Add<SudokuBoardDisplay>(Make("Display", board.transform));
		// Corners at -4 and 4 give the 8-unit span, so each of the nine cells is 8/9 of a unit,
		// about 0.89.
		display.lowerLeftCorner = Place("Lower Left", display.transform, -4f, -4f);
		display.upperRightCorner = Place("Upper Right", display.transform, 4f, 4f);
		// The text meshes are children of Display, so they move with the board.
		TextMesh Mesh(string name) { return Add<TextMesh>(Make(name, display.transform)); }
		display.highlight = Mesh("Highlight");
		display.givens = Mesh("Givens");
		display.numbers = Mesh("Numbers");
		display.markers = Mesh("Markers");
		display.markersSelect = Mesh("Markers Select");
		display.moveCrumb = Crumb("move");
		display.markerMoveCrumb = Crumb("mark");
		display.badMoveClips = new[] { Clip("bad move") };
		sudoku.boardPrefab = Host.MakePrefab(board);
	}
}
