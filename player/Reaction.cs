// The scene "Reaction" on the shared parts.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the Reaction scene. Shared is called with levels set, so the Game Manager gets a
	/// LevelManager instead of a ScoreManager, plus a custom "Level Intro" container ending in
	/// "DoneLevelIntro". That container's animation "0" is then copied under the names "Level 1" to
	/// "Level 3". The ReactionManager gets music, sounds, HUD texts, the sun, the asteroid, the
	/// board prefab and four ball prefabs. ReactionLevelManager maps tokens "0" to "4" to an empty
	/// cell and those balls, matched by index.
	/// </summary>
	static void Reaction()
	{
		GameObject manager = Shared("Reaction", new[] { "InitiateNewGame", "DoneNewGame" },
			new Dictionary<string, string[]> { { "Level Intro", new[] { "DoneLevelIntro" } } }, true);
		// The LevelManager exists only because Shared was called with levels set to true; without
		// that, this cast would give null and the next line would fail.
		var levels = manager.GetComponent(typeof(LevelManager)) as LevelManager;
		levels.increaseSound = Clip("level up");
		levels.decreaseSound = Clip("level down");
		var reaction = Add<ReactionManager>(manager);
		var courses = Add<ReactionLevelManager>(manager);
		var ui = Add<ReactionUIManager>(manager);
		Wire(ui, Dialogs(manager, d =>
		{
			ui.courseNameText = Text("Course Name", d, 0.5f, 0.75f);
			ui.courseDescriptionText = Text("Course Description", d, 0.5f, 0.65f);
			ui.personalBestText = Text("Course Best", d, 0.5f, 0.5f);
			Button("Previous Course", d, 0.3f, 0.75f, manager, "NewGamePreviousCoursePressed", States.NewGameDialog);
			Button("Next Course", d, 0.7f, 0.75f, manager, "NewGameNextCoursePressed", States.NewGameDialog);
		}));

		// The level files name their intro animations "Level 1" to "Level 3".
		Transform intro = (manager.GetComponent(typeof(CharacterManager)) as CharacterManager).animationsContainer.Find("Level Intro");
		foreach (string name in new[] { "Level 1", "Level 2", "Level 3" })
		{
			// Find("0") still returns the original on every pass, because each copy is renamed
			// before the next pass. Every copy has the same frames, so each one also ends by
			// sending "DoneLevelIntro".
			Transform animation = Object.Instantiate(intro.Find("0")) as Transform;
			animation.name = name;
			animation.parent = intro;
		}

		reaction.titleMusic = Clip("reaction title music", 120f);
		reaction.gameMusic = Clip("reaction game music", 120f);
		reaction.retryCrumb = Crumb("retry");
		reaction.floatInCrumb = Crumb("float in");
		reaction.floatAwayCrumb = Crumb("float away");
		reaction.sunFlareCrumb = Crumb("sun flare");
		reaction.totalShotsTextObject = Text("Total Shots", null, 0.3f, 0.97f);
		reaction.shotsTextObject = Text("Shots", null, 0.55f, 0.97f);
		reaction.parTextObject = Text("Par", null, 0.75f, 0.97f);
		// The text object doubles as a button. Its GUIText shows "Retry Level", and the TextButton
		// sends "RetryLevelPressed" to the Game Manager only in the Playing state.
		var retry = Add<TextButton>(Text("Retry", null, 0.9f, 0.9f, "Retry Level").gameObject);
		retry.receiver = manager;
		retry.message = "RetryLevelPressed";
		retry.statesActiveIn = new[] { States.Playing };
		retry.colors = new[] { Color.white, Color.yellow, Color.red };
		reaction.retryLevelButton = retry;

		// The sun comes in from x = 9 to x = 4 at z = 5.
		reaction.sunFly = Fly(Model("Sun", null, 4f, 3f, 5f).gameObject, new Vector3(9f, 3f, 5f), new Vector3(4f, 3f, 5f));
		reaction.congratsObject = Congratulations("Course Complete!").gameObject;
		reaction.fireworksGuns = Fireworks("Fireworks");
		reaction.asteroidLightningEmitter = Lightning("Asteroid Lightning");
		// The lightning target, the game asteroid and the full asteroid all share the point (0,
		// 0.5).
		reaction.asteroidLightningTarget = Place("Lightning Target", null, 0f, 0.5f);
		reaction.gameAsteroid = Place("Game Asteroid", null, 0f, 0.5f);
		reaction.fullAsteroid = Model("Full Asteroid", null, 0f, 0.5f, 1f).transform;

		// The board: balls go in the Ball Sack, 8 by 8 cells from its origin; bursting balls wait in the Drop Sack, below the screen.
		var board = Add<BoardMover>(Make("Board"));
		Model("Board Top", board.transform, 0f, 0f);
		Place("Ball Sack", board.transform, -1.54f, 1.54f).gameObject.tag = "Ball Sack";
		Place("Drop Sack", board.transform, 0f, -10f).gameObject.tag = "Drop Sack";
		reaction.boardPrefab = Host.MakePrefab(board);
		// The discard half is a separate prefab at the origin and is not part of the board prefab.
		reaction.boardDiscardHalfPrefab = Host.MakePrefab(Model("Board Discard Half", null, 0f, 0f).transform);

		// Tokens: an empty cell, then the four ball sizes.
		Transform particle = Host.MakePrefab(Model("Particle", null, 0f, 0f).transform);
		// Select's index becomes the ball size, so Tiny is 0, Small is 1, Big is 2 and Huge is 3.
		reaction.ballPrefabs = new[] { "Tiny Ball", "Small Ball", "Big Ball", "Huge Ball" }.Select((name, size) =>
		{
			var ball = Add<ReactionBall>(Model(name, null, 0f, 0f).gameObject);
			ball.size = size;
			ball.particlePrefab = particle;
			return Host.MakePrefab(ball);
		}).ToArray();
		// Tokens and prefabs are matched by index: "0" is the empty cell, and "1" to "4" are the
		// Tiny to Huge balls. Both arrays have five entries.
		courses.pieceTokens = new[] { "0", "1", "2", "3", "4" };
		// ballPrefabs holds ReactionBall components, so each is converted to its GameObject to
		// join the empty cell's object in one array.
		courses.piecePrefabs = new[] { Host.MakePrefab(Make("Empty")) }.Concat(reaction.ballPrefabs.Select(b => b.gameObject)).ToArray();
	}
}
