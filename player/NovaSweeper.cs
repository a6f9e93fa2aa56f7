// The scene "NovaSweeper" on the shared parts. Each board is 9 world units square at the origin
// once it has slid in from the magic sparkle (above the screen) to its "Foreground" place.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the NovaSweeper scene on Shared's parts, with three new-game messages and no custom
	/// containers. The NovaSweeperManager gets the HUD texts, the Luna and moon fly-ins, the sounds
	/// and the fireworks. It also gets the Flag and Unsure buttons, each with a cursor image at the
	/// button's place. The background textures and their descriptions are paired by index. The last
	/// step builds the magic sparkle above the screen, gives it three board prefabs and turns it
	/// into the prefab the manager holds.
	/// </summary>
	static void NovaSweeper()
	{
		// The "New Game" animation gets four frames: frame 0 has no message, and frames 1 to 3
		// carry "InitiateNewGame", "StartGame" and "DoneNewGame" in turn.
		GameObject manager = Shared("NovaSweeper", new[] { "InitiateNewGame", "StartGame", "DoneNewGame" }, Customs());
		var nova = Add<NovaSweeperManager>(manager);
		var ui = Add<NovaSweeperUIManager>(manager);
		Wire(ui, Dialogs(manager, d =>
		{
			ui.difficultyText = Text("Difficulty", d, 0.5f, 0.6f);
			Button("Difficulty Button", d, 0.5f, 0.5f, manager, "NewGameDifficultyPressed", States.NewGameDialog);
		}));

		nova.SupernovasTextObject = Text("Supernovas", null, 0.3f, 0.97f);
		nova.GameTimeTextObject = Text("Game Time", null, 0.55f, 0.97f);
		nova.TotalClicksTextObject = Text("Total Clicks", null, 0.8f, 0.97f);
		var luna = Model("Luna", null, 5f, 3f).gameObject;
		// Luna comes in from x = 12, off to the right, to the place where it was made, (5, 3).
		nova.lunaFly = Fly(luna, new Vector3(12f, 3f, 0), luna.transform.localPosition);
		var moon = Model("Moon", null, 5f, -3f).gameObject;
		// The moon rises from y = -12, below the screen, to its place at (5, -3).
		nova.moonRise = Fly(moon, new Vector3(5f, -12f, 0), moon.transform.localPosition);
		// The globe is a child of the moon at the same point, so it rises with the moon while it
		// spins around the up axis.
		nova.moonGlobe = Add<PlanetRotation>(Model("Moon Globe", moon.transform, 5f, -3f).gameObject);
		nova.moonGlobe.rotVector = Vector3.up;
		nova.moonGlobe.magnitude = 10f;
		nova.falloutSound = Clip("fallout");
		nova.winSound = Crumb("win");
		// This finds the camera that Shared created and tagged "MainCamera" a few steps earlier.
		// That only works because Shared runs first.
		Add<CameraWaver>(GameObject.FindWithTag("MainCamera"));
		nova.fireworksGuns = Fireworks("Fireworks Guns");
		nova.congratsObject = Congratulations("Congratulations!").gameObject;

		Button("Flag Button", null, 0.85f, 0.4f, manager, "FlagButtonPressed", States.Playing);
		Button("Unsure Button", null, 0.85f, 0.3f, manager, "UnsureButtonPressed", States.Playing);
		// Each cursor sits at the same viewport point as its button.
		nova.flagCursor = Add<GUITextureFader>(Image("Flag Cursor", null, 0.85f, 0.4f).gameObject);
		nova.unsureCursor = Add<GUITextureFader>(Image("Unsure Cursor", null, 0.85f, 0.3f).gameObject);

		var backgrounds = Add<NovaSweeperBackground>(Make("Backgrounds"));
		// Descriptions pair with images by index: "A nebula" goes with Nebula and "A galaxy" with
		// Galaxy.
		backgrounds.backgroundImages = new[] { Tex("Nebula"), Tex("Galaxy") };
		backgrounds.backgroundDescriptions = new[] { "A nebula", "A galaxy" };

		// The sparkle starts at y = 12, above the screen, which is the point where every board is
		// made.
		var sparkle = Add<NovaSweeperMaker>(Place("Magic Sparkle", null, 0, 12f).gameObject);
		sparkle.woosh = Clip("woosh");
		sparkle.smallBoardPrefab = Board("Small Board");
		sparkle.mediumBoardPrefab = Board("Medium Board");
		sparkle.largeBoardPrefab = Board("Large Board");
		// The sparkle becomes a prefab only after its woosh clip and board prefabs are set, so
		// those fields are set on the object that MakePrefab receives.
		nova.magicSparklePrefab = Host.MakePrefab(sparkle.gameObject);
	}

	/// <summary>A board prefab made where the sparkle is; its places are children, read when it moves.</summary>
	static NovaSweeperBoard Board(string name)
	{
		// Place sets world positions, so the children below use world coordinates measured around
		// the board's start at (0, 12).
		var board = Add<NovaSweeperBoard>(Place(name, null, 0, 12f).gameObject);
		var root = board.transform;
		// The corners (4.5, 16.5) and (-4.5, 7.5) mark out a 9 by 9 square centred on (0, 12).
		// Once the board moves down to its Foreground place at (0, 0), they lie at plus and minus
		// 4.5.
		Place("Upper Right Corner", root, 4.5f, 16.5f);
		Place("Lower Left Corner", root, -4.5f, 7.5f);
		Add<TextMesh>(Place("Text", root, 0, 12f).gameObject).font = new Font();
		// The Foreground place (0, 0) puts the board on screen. The Fallout place (0, -12) lies as
		// far below the screen as the start lies above it.
		Add<InterpolatedMovement>(board.gameObject).places = new[] { Place("Foreground", root, 0, 0), Place("Fallout", root, 0, -12f) };
		board.scratchSound = Clip("scratch");
		board.scratchVolume = 1f;
		board.debris = Host.MakePrefab(Make("Debris").transform);
		board.debrisCrumb = Crumb("debris");
		board.backgroundDescriptionMaterial = new Material();
		// The description sits at y = 8, just under the board's lower edge at 7.5.
		board.backgroundDescription = Add<TextMesh>(Place("Description", root, 0, 8f).gameObject);
		// The background image is centred on the board at z = 1, behind the board's other parts at
		// z = 0.
		board.backgroundImage = Model("Background Image", root, 0, 12f, 1f);
		return Host.MakePrefab(board);
	}
}
