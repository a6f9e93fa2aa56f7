// The scene "Fallacy": the fallacy quiz on the shared parts.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the Fallacy quiz scene on top of Shared, which supplies the camera, the Game Manager,
	/// the character and the HUD. Shared gets the new-game messages and six custom containers, each
	/// ending with "DoneCustom". The FallacyData, FallacyManager and FallacyUIManager components
	/// all sit on the Game Manager, so messages sent to that one object reach all three. The UI
	/// manager is filled by Wire from the shared dialogs, and the quiz picker is added inside the
	/// new-game dialog. The rest sets FallacyManager's fields: four answer typers in a grid, the
	/// whale, the night sky, fireworks and ten encyclopedia widgets.
	/// </summary>
	static void Fallacy()
	{
		// The "New Game" animation gets one frame more than this list, so with two messages it has
		// three frames: frame 0 carries no message, frame 1 carries "InitiateNewGame" and frame 2
		// carries "DoneNewGame".
		GameObject manager = Shared("Fallacy", new[] { "InitiateNewGame", "DoneNewGame" }, Customs("Start", "Good Move", "Bad Move",
			"End Game - Good", "End Game - Indifferent", "End Game - Bad"));
		Add<FallacyData>(manager).errorText = Text("Error", null, 0.5f, 0.5f);
		var fallacy = Add<FallacyManager>(manager);
		var ui = Add<FallacyUIManager>(manager);
		// Wire sets only the UI manager fields whose names and types match the dictionary. The
		// lambda runs inside the new-game dialog before that dialog is hidden, so the quiz
		// controls are hidden and shown with it.
		Wire(ui, Dialogs(manager, d =>
		{
			ui.quizSelectionText = Text("Quiz Choice", d, 0.5f, 0.75f);
			Button("Previous Quiz", d, 0.3f, 0.75f, manager, "NewGamePreviousQuizPressed", States.NewGameDialog);
			Button("Next Quiz", d, 0.7f, 0.75f, manager, "NewGameNextQuizPressed", States.NewGameDialog);
			ui.acedQuizzes = Text("Aced Quizzes", d, 0.5f, 0.65f);
		}));

		fallacy.wizFly = Fly(CharacterManagerRoot(manager), new Vector3(-12, -2, 0), Vector3.zero);
		fallacy.congratulationsText = Congratulations("");
		fallacy.newGameEffect = Effect("New Game Effect");
		fallacy.newGameEffectOverlay = Overlay();
		fallacy.newGameZap = Crumb("zap");
		fallacy.questionTextObject = Text("Question Counter", null, 0.8f, 0.97f);

		// Each typer is an empty object at a world position that holds a TextMesh and the
		// TextMeshTyper that drives it.
		TextMeshTyper Typer(string name, float x, float y)
		{
			var go = Place(name, null, x, y).gameObject;
			Add<TextMesh>(go);
			return Add<TextMeshTyper>(go);
		}
		fallacy.questionDisplay = Typer("Question", 0f, 3f);
		string[] letters = { "A", "B", "C", "D" };
		fallacy.buttons = Enumerable.Range(0, 4).Select(i =>
		{
			// Integer division places the answers in a 2 by 2 grid. For i = 0, 1, 2, 3, x = i % 2
			// * 4 - 2 gives -2, 2, -2, 2 and y = 1 - i / 2 * 1.5 gives 1, 1, -0.5, -0.5. So A is
			// top left and D is bottom right.
			var typer = Typer("Answer " + letters[i], i % 2 * 4f - 2f, 1f - i / 2 * 1.5f);
			var button = Add<FallacyButton>(typer.gameObject);
			// The answer number equals the button's index in the buttons array.
			button.answerNumber = i;
			button.emitter = Add<ParticleEmitter>(typer.gameObject);
			return typer;
		}).ToArray();

		var whale = Model("Whale", null, 12f, 4f);
		fallacy.whaleThing = Add<AudioSource>(whale.gameObject);
		fallacy.whaleThing.clip = Clip("whale song", 2f);
		// The whale's out position is where it was placed, (12, 4), off to the right, and its in
		// position is (5, 3).
		Fly(whale.gameObject, whale.transform.localPosition, new Vector3(5f, 3f, 0));
		fallacy.crowdCheerClips = new[] { Clip("cheer") };
		fallacy.crowdAwwClips = new[] { Clip("aww") };
		// The sky sits at z = 10, behind the scene's other objects at z = 0.
		fallacy.nightObjects = new[] { Add<NightMaterialFader>(Model("Sky", null, 0, 0, 10).gameObject).gameObject };
		fallacy.fireworksContainer = Fireworks("Fireworks");

		// One overlay with its title and body serves every entry of the encyclopedia.
		var overlay = Add<GUITextureFader>(Image("Encyclopedia Overlay", null, 0.5f, 0.5f).gameObject);
		Add<AudioSource>(overlay.gameObject);
		// The title and body texts are children of the shared overlay and start disabled, so they
		// show nothing until a widget turns them on.
		GUITextTyper Info(string name, float y)
		{
			var guiText = Text(name, overlay.transform, 0.5f, y);
			guiText.enabled = false;
			return Add<GUITextTyper>(guiText.gameObject);
		}
		GUITextTyper title = Info("Encyclopedia Title", 0.6f), body = Info("Encyclopedia Body", 0.5f);
		// The widgets form a column at the right edge. Their y runs from 0.9 for widget 0 down to
		// 0.9 - 9 * 0.07 = 0.27 for widget 9, and each widget's fallacy number equals its index.
		for (int i = 0; i < 10; i++)
		{
			var widget = Add<EncyclopediaWidget>(Image("Encyclopedia", null, 0.95f, 0.9f - i * 0.07f).gameObject);
			widget.overlay = overlay;
			widget.title = title;
			widget.body = body;
			widget.clips = new[] { Clip("page turn") };
			widget.fallacyNumber = i;
		}
	}
}
