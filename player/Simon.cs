// The scene "Simon": the game Echo on the shared parts.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the Echo scene: four planet buttons, their wiring and the settings of each game type.
	/// </summary>
	static void Simon()
	{
		GameObject manager = Shared("Echo", new[] { "InitiateNewGame", "DoneNewGame" }, Customs("Instruction", "Start", "Reverse", "Break",
			"End Break", "Finale", "New Harder Clump", "Screw Up", "End Game - Good", "End Game - Indifferent", "End Game - Bad"));
		var echo = Add<EchoManager>(manager);
		Wire(Add<EchoUIManager>(manager), Dialogs(manager));

		echo.wizFly = Fly(CharacterManagerRoot(manager), new Vector3(-12, -2, 0), Vector3.zero);
		echo.congratulationsText = Congratulations("");
		echo.skillTextObject = Text("Skill", null, 0.8f, 0.97f);

		// The three arrays share one index order. Button i gets key up, right, down or left, its
		// planet above, right of, below or left of the centre, and noteNumber i.
		string[] keys = { "up", "right", "down", "left" }, colours = { "Red", "Green", "Blue", "Yellow" };
		Vector3[] spots = { new Vector3(0, 2, 0), new Vector3(2, 0, 0), new Vector3(0, -2, 0), new Vector3(-2, 0, 0) };
		echo.buttons = Enumerable.Range(0, 4).Select(i =>
		{
			var planet = Model(colours[i] + " Planet", null, spots[i].x, spots[i].y);
			var button = Add<EchoButton>(planet.gameObject);
			button.m_ButtonName = keys[i];
			button.noteNumber = i;
			button.m_Lights = new[] { Add<Light>(Make("Light", planet.transform)) };
			button.m_Fallbacks = new Renderer[0];
			Add<FloatAroundBase>(planet.gameObject);
			// The clip name is built from the colour, e.g. "note red" for the first planet.
			Add<AudioSource>(planet.gameObject).clip = Clip("note " + colours[i].ToLowerInvariant());
			return button;
		}).ToArray();
		// A mix moves each planet one place on; it takes the key of the planet it displaces, so each key stays with its place.
		for (int i = 0; i < 4; i++) echo.buttons[i].planetToTheLeft = echo.buttons[(i + 1) % 4];

		echo.newGameEffect = Effect("New Game Effect");
		echo.newGameEffectOverlay = Overlay();
		echo.newGameZap = Crumb("zap");
		// The game types differ only in starting notes, notes added, mix'ems and reversals; rate
		// of addition and sequence delay are the same for all.
		EchoManager.GameDescription Game(float start, float add, float mixEms, float reversals) => new EchoManager.GameDescription
		{
			startingNotesFormula = Poly(start, 0.05f),
			notesToAddFormula = Poly(add),
			rateOfAdditionFormula = Poly(1f),
			mixEmsFormula = Poly(mixEms),
			reversalsFormula = Poly(reversals),
			sequenceDelayFormula = Poly(0.6f, -0.005f),
		};
		echo.gameType0 = Game(2f, 2f, 0f, 0f);
		echo.gameType1 = Game(2f, 2f, 1f, 0f);
		echo.gameType2 = Game(2f, 2f, 0f, 1f);
		echo.gameType3 = Game(1f, 3f, 1f, 1f);
		// Like game type 0, but adding 20 notes.
		echo.finaleGameplay = Game(2f, 20f, 0f, 0f);
		echo.roundTypeScoreWeights = new EchoManager.RoundTypeScoreWeights();
		echo.debug = new EchoManager.EchoDebug { skillOverride = new EchoManager.EchoDebug.Skill(), gameTypeOverride = new EchoManager.EchoDebug.GameType() };
		echo.nightObjects = new[] { Add<NightMaterialFader>(Model("Sky", null, 0, 0, 10).gameObject).gameObject };
		echo.fireworksContainer = Fireworks("Fireworks");
		echo.crowdCheerClips = new[] { Clip("cheer") };
		echo.crowdAwwClips = new[] { Clip("aww") };
	}

	/// <summary>
	/// Needs a CharacterManager on manager whose mesh has a parent. A missing component makes the
	/// cast null, and the next access throws.
	/// </summary>
	static GameObject CharacterManagerRoot(GameObject manager)
	{
		return (manager.GetComponent(typeof(CharacterManager)) as CharacterManager).characterMesh.transform.parent.gameObject;
	}
}
