// The scene "Remembrance" on the shared parts.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the Remembrance memory game on Shared's parts. Shared gets a thirteen-message
	/// new-game sequence that includes the cloud and card-flip steps, and no custom containers. The
	/// RemembranceManager gets the HUD texts, the Luna and moon fly-ins and the card sack and spawn
	/// point. It also gets a card cloud that starts off, eighteen card prefabs that share one back
	/// texture, the effects and the sounds.
	/// </summary>
	static void Remembrance()
	{
		// The cloud runs while the cards fly out (a card a frame, 36 at most); all are face up from
		// "FlipCards" for PseudoFlip's 2 s, and play starts with "DoneFlipCards" after that.
		GameObject manager = Shared("Remembrance", new[] { "ActivateCloud", "InitiateNewGame", "", "", "", "DeactivateCloud",
			"FlipCards", "", "", "", "", "DoneFlipCards", "DoneNewGame" }, Customs());
		var remembrance = Add<RemembranceManager>(manager);
		var ui = Add<RemembranceUIManager>(manager);
		Wire(ui, Dialogs(manager, d =>
		{
			ui.difficultyText = Text("Difficulty", d, 0.5f, 0.7f);
			Button("Switch Difficulty", d, 0.5f, 0.65f, manager, "NewGameDifficultyPressed", States.NewGameDialog);
		}));

		remembrance.titleMusic = Clip("title music", 120f);
		remembrance.MismatchesTextObject = Text("Mismatches", null, 0.4f, 0.97f);
		remembrance.GameTimeTextObject = Text("Game Time", null, 0.7f, 0.97f);

		// Luna comes in from x = 12 to (5, -3).
		remembrance.lunaFly = Fly(Model("Luna", null, 5f, -3f).gameObject, new Vector3(12f, -3f, 0), new Vector3(5f, -3f, 0));
		Transform moon = Place("Moon", null, -5f, 3f, 5f);
		// The moon rises from y = -8 to y = 3 at z = 5.
		remembrance.moonRise = Fly(moon.gameObject, new Vector3(-5f, -8f, 5f), moon.localPosition);
		// The globe is a child of the moon at the same point, so it follows the moon up.
		remembrance.moonGlobe = Add<PlanetRotation>(Model("Moon Globe", moon, -5f, 3f, 5f).gameObject);
		remembrance.moonGlobe.rotVector = Vector3.up;

		// The sack's scale brings the grid, 13 units wide at most, onto the screen.
		remembrance.cardSack = Place("Card Sack", null, 0, 0);
		// A scale of 0.3 shrinks the widest grid of 13 units to 13 * 0.3 = 3.9 world units.
		remembrance.cardSack.localScale = Vector3.one * 0.3f;
		remembrance.cardSpawnPoint = Place("Card Spawn Point", null, 0, 4.5f);
		// The cloud is a child of the spawn point, so it emits where the cards appear. It stays
		// off until the game sets emit.
		remembrance.cardCloud = Add<ParticleEmitter>(Make("Card Cloud", remembrance.cardSpawnPoint));
		remembrance.cardCloud.emit = false;
		Texture2D back = Tex("Card Back");
		// The 18 letters give prefabs with card numbers 0 to 17 and faces "Face A" to "Face R".
		// Two cards of each make the 36 at most.
		remembrance.cardPrefabs = "ABCDEFGHIJKLMNOPQR".Select((c, i) =>
		{
			Renderer model = Add<Renderer>(Make("Card"));
			model.material.mainTexture = back;
			var card = Add<RemembranceCard>(model.gameObject);
			card.cardNumber = i;
			card.faceTexture = Tex("Face " + c);
			return Host.MakePrefab(card);
		}).ToArray();
		remembrance.bigSparkleEffect = Host.MakePrefab(Make("Big Sparkle"));
		remembrance.correctEffect = Host.MakePrefab(Make("Correct Effect"));
		remembrance.fireworksGuns = Fireworks("Fireworks");

		remembrance.cardFlyCrumb = Crumb("card fly");
		remembrance.boardClearCrumb = Crumb("board clear");
		remembrance.matchCardCrumb = Crumb("match");
		remembrance.cloudActivateCrumb = Crumb("cloud");
		remembrance.cardFlipUpCrumb = Crumb("flip up");
		remembrance.cardFlipDownCrumb = Crumb("flip down");
		remembrance.showAllCrumb = Crumb("show all");
	}
}
