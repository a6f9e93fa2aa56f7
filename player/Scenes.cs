// The scene registry and the parts that every game scene shares. A scene is a method that builds
// GameObjects and sets their components' public fields, as Unity's inspector would; art and sound
// are named blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Registers the scenes by name and holds the builders that the game scenes share. Startup only
	/// creates a camera and a StartupManager that names the game to load. A game scene such as
	/// Fallacy or Reaction first calls Shared, which returns the Game Manager with the shared
	/// managers, code dialog and character. The scene then adds its own managers to that object and
	/// passes Dialogs' dictionary to Wire to fill its UI manager. Place, Text, Image and Model
	/// build the objects, and Button, Toggle and Dialog are layered on them. Hud lists the states
	/// in which the four HUD buttons respond.
	/// </summary>
	static readonly States[] Hud = { States.Playing, States.BetweenGames };
	static readonly States[] InDialog = { States.DialogBox };

	public static void RegisterAll(string game)
	{
		// The lambda keeps the game name, so the Startup scene can be built with it whenever it is
		// loaded.
		Host.RegisterScene("Startup", () => Startup(game));
		Host.RegisterScene("Simon", Simon);
		Host.RegisterScene("Fallacy", Fallacy);
		Host.RegisterScene("Sudoku", Sudoku);
		Host.RegisterScene("NovaSweeper", NovaSweeper);
		Host.RegisterScene("Remembrance", Remembrance);
		Host.RegisterScene("Reaction", Reaction);
	}

	static void Startup(string game)
	{
		MainCamera();
		Add<StartupManager>(Make("Startup Manager")).m_SceneToLoad = game;
	}

	public static GameObject Make(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		// The parent is set before Place sets the position, so every position Place gets is a
		// world position, even for children.
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	static Texture2D Tex(string name) { return Host.MakeTexture(name); }
	static AudioClip Clip(string name, float length = 0.3f) { return Host.MakeClip(name, length); }
	/// <summary>
	/// The crumb's clip uses the default length of 0.3 s.
	/// </summary>
	static AudioCrumb Crumb(string name) { return new AudioCrumb { clip = Clip(name) }; }
	static PolynomialEquation Poly(params float[] coefficients) { return new PolynomialEquation { coefficients = coefficients }; }

	/// <summary>An empty object at a world position.</summary>
	static Transform Place(string name, Transform parent, float x, float y, float z = 0f)
	{
		var t = Make(name, parent).transform;
		// This sets the world position, not the local one. That is why scenes give child places
		// such as board corners in world coordinates.
		t.position = new Vector3(x, y, z);
		return t;
	}

	/// <summary>A GUIText at viewport position x, y.</summary>
	static GUIText Text(string name, Transform parent, float x, float y, string text = "")
	{
		var guiText = Add<GUIText>(Place(name, parent, x, y).gameObject);
		guiText.text = text;
		return guiText;
	}

	/// <summary>A GUITexture at viewport position x, y, showing a blank texture of its name.</summary>
	static GUITexture Image(string name, Transform parent, float x, float y)
	{
		var image = Add<GUITexture>(Place(name, parent, x, y).gameObject);
		image.texture = Tex(name);
		return image;
	}

	/// <summary>A world object with a renderer showing a blank texture of its name.</summary>
	static Renderer Model(string name, Transform parent, float x, float y, float z = 0f)
	{
		var model = Add<Renderer>(Place(name, parent, x, y, z).gameObject);
		model.material.mainTexture = Tex(name);
		return model;
	}

	static T Button<T>(string name, Transform parent, float x, float y, GameObject receiver, string message, params States[] states) where T : Button
	{
		// A button is an Image plus a Button component. Its textures for normal, hover and armed
		// are named after the button, for example "Exit Button", "Exit Button hover" and "Exit
		// Button armed".
		var button = Add<T>(Image(name, parent, x, y).gameObject);
		button.receiver = receiver;
		button.message = message;
		// The states array is used as passed, so HUD buttons created with Hud all share that one
		// static array.
		button.statesActiveIn = states;
		button.textures = new Texture[] { Tex(name), Tex(name + " hover"), Tex(name + " armed") };
		return button;
	}

	static Button Button(string name, Transform parent, float x, float y, GameObject receiver, string message, params States[] states)
	{
		return Button<Button>(name, parent, x, y, receiver, message, states);
	}

	static ToggleButton Toggle(string name, Transform parent, float x, float y, GameObject receiver, string message, params States[] states)
	{
		var toggle = Button<ToggleButton>(name, parent, x, y, receiver, message, states);
		// A toggle adds a second set of three textures for its selected state, named with "on".
		toggle.selectedTextures = new Texture[] { Tex(name + " on"), Tex(name + " on hover"), Tex(name + " on armed") };
		return toggle;
	}

	/// <summary>A dialog: a root with a DialogBoxHandler, hidden until the game shows it.</summary>
	static DialogBoxHandler Dialog(string name, Action<Transform> children)
	{
		var dialog = Add<DialogBoxHandler>(Make(name));
		// The callback runs first, so the children it adds are already under the root when the
		// whole tree is deactivated on the next line.
		children(dialog.transform);
		dialog.gameObject.SetActiveRecursively(false);
		return dialog;
	}

	/// <summary>Sets the named public fields that a component has, as the inspector would.</summary>
	static void Wire(Component target, Dictionary<string, object> values)
	{
		// Type.GetFields returns the public fields. A field is set only if the dictionary has its
		// name and the value is null or fits the field's type. Missing names and mismatched types
		// leave the field as it is; for example, "graphContainer" is set only on a field that can
		// hold a Transform.
		foreach (var field in target.GetType().GetFields())
			if (values.TryGetValue(field.Name, out object value) && (value == null || field.FieldType.IsInstanceOfType(value)))
				field.SetValue(target, value);
	}

	static Camera MainCamera()
	{
		var go = Make("Main Camera");
		// The tag lets GameObject.FindWithTag("MainCamera") find this camera.
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0, 0, -10);
		// The GUILayer makes the camera draw GUIText and GUITexture objects.
		Add<GUILayer>(go);
		return Add<Camera>(go);
	}

	/// <summary>
	/// The camera, splash, Game Manager with the shared managers and the code dialog, the character,
	/// the exit and options dialogs and the HUD buttons; returns the Game Manager.
	/// </summary>
	static GameObject Shared(string gameName, string[] newGame, Dictionary<string, string[]> customs, bool levels = false)
	{
		Camera camera = MainCamera();
		var cameraFly = Add<FlyInAndOut>(camera.gameObject);
		// The camera flies back from z = -30 to its place at z = -10.
		cameraFly.outPosition = new Vector3(0, 0, -30);
		cameraFly.inPosition = camera.transform.localPosition;
		Add<GlowEffect>(camera.gameObject);

		var manager = Make("Game Manager");
		Add<StateManager>(manager);
		// One score text at the top left serves either the LevelManager or the ScoreManager,
		// depending on levels.
		GUIText scoreText = Text("Score", null, 0.02f, 0.97f);
		if (levels) Add<LevelManager>(manager).levelTextObject = scoreText;
		else Add<ScoreManager>(manager).scoreTextObject = scoreText;
		Add<GameNameManager>(manager).gameName = gameName;
		Add<HighscoreManager>(manager);
		Add<PauseManager>(manager);
		Add<HelpManager>(manager);
		Add<QualityManager>(manager);
		// The looping music source and the "Music" tag are both put on the Game Manager.
		Add<AudioSource>(manager).loop = true;
		manager.tag = "Music";
		var audio = Add<AudioManager>(manager);
		audio.titleMusic = Clip("title music", 120f);
		audio.gameMusic = Clip("game music", 120f);
		audio.mouseDownCrumb = Crumb("click");
		audio.dialogActivateCrumb = Crumb("dialog open");
		audio.dialogDeactivateCrumb = Crumb("dialog close");
		Add<BrainManager>(manager);
		CodeDialog(Add<GUIBase>(manager), manager);
		Character(Add<CharacterManager>(manager), manager, newGame, customs);
		Add<DotMacManager>(manager);

		Splash();
		// The four HUD buttons sit along the bottom at x = 0.1, 0.3, 0.5 and 0.7. They respond
		// only in the Playing and BetweenGames states.
		Button("New Game Button", null, 0.1f, 0.05f, manager, "StartNewGameDialog", Hud);
		Button("Options Button", null, 0.3f, 0.05f, manager, "OptionsButtonPressed", Hud);
		Button("Help Button", null, 0.5f, 0.05f, manager, "HelpButtonPressed", Hud);
		Button("Exit Button", null, 0.7f, 0.05f, manager, "ExitButtonPressed", Hud);
		return manager;
	}

	static void Splash()
	{
		var splash = Add<SplashManager>(Make("Splash"));
		var logoPlaces = Make("Logo Places").transform;
		// Both logos share these two places: place 0 is below the screen at (0.5, -0.5) and place
		// 1 is at the centre.
		Transform[] places = { Place("0", logoPlaces, 0.5f, -0.5f), Place("1", logoPlaces, 0.5f, 0.5f) };
		splash.dralebexLogo = Logo("Studio Logo", places);
		splash.cysalixLogo = Logo("Publisher Logo", places);

		var titles = Add<FlyInAndOut>(Make("Titles"));
		titles.outPosition = new Vector3(0, 1, 0);
		splash.titles = titles;
		var bigBang = Image("Title Burst", titles.transform, 0.5f, 0.7f).gameObject;
		splash.bigBang = Zoom(bigBang);
		// The burst flies down from y = 1.2, above the screen, to its own place.
		Fly(bigBang, new Vector3(0.5f, 1.2f, 0), bigBang.transform.localPosition);
		var brainGames = Image("Brain Games", titles.transform, 0.5f, 0.5f).gameObject;
		splash.brainGames = Fly(brainGames, new Vector3(-0.5f, 0.5f, 0), brainGames.transform.localPosition);
		splash.titleBack = Zoom(Image("Title Back", titles.transform, 0.5f, 0.6f).gameObject);
		splash.bigBangFlare = Add<InterpolatedMovement>(Image("Flare", titles.transform, 0.5f, 0.7f).gameObject);
		// Both flare places are at the same point, (0.5, 0.7).
		splash.bigBangFlare.places = new[] { Place("0", splash.bigBangFlare.transform, 0.5f, 0.7f), Place("1", splash.bigBangFlare.transform, 0.5f, 0.7f) };
		// "TITLE" gives five images named "T 0" to "E 4" at x = 0.3 to 0.7, in steps of 0.1. Each
		// one zooms and flies up from y = -0.2.
		splash.titleCharacters = "TITLE".Select((c, i) =>
		{
			var character = Image(c + " " + i, titles.transform, 0.3f + i * 0.1f, 0.6f).gameObject;
			Zoom(character);
			Fly(character, new Vector3(0.3f + i * 0.1f, -0.2f, 0), character.transform.localPosition);
			return character.transform;
		}).ToArray();
		// The titles' in position is taken only after the children are built. It is the position
		// Make left, because no other line moves the titles root.
		titles.inPosition = titles.transform.localPosition;
		titles.gameObject.SetActiveRecursively(false);
	}

	static InterpolatedMovement Logo(string name, Transform[] places)
	{
		// The logo starts at place 0, below the screen, and stays inactive until the game turns it
		// on.
		var logo = Add<InterpolatedMovement>(Image(name, null, 0.5f, -0.5f).gameObject);
		logo.places = places;
		logo.gameObject.active = false;
		return logo;
	}

	static FlyInAndOut Fly(GameObject go, Vector3 outPosition, Vector3 inPosition)
	{
		// Fly only records the two positions and does not move the object.
		var fly = Add<FlyInAndOut>(go);
		fly.outPosition = outPosition;
		fly.inPosition = inPosition;
		return fly;
	}

	/// <summary>The congratulations text that flies in from above, hidden until the game shows it.</summary>
	static GUIText Congratulations(string text)
	{
		var congratulations = Text("Congratulations", null, 0.5f, 0.75f, text);
		// The text flies down from y = 1.2 to its place at (0.5, 0.75).
		Fly(congratulations.gameObject, new Vector3(0.5f, 1.2f, 0), congratulations.transform.localPosition);
		congratulations.gameObject.active = false;
		return congratulations;
	}

	/// <summary>A particle effect, off until "Toggle" switches it on.</summary>
	static GameObject Effect(string name)
	{
		var go = Make(name);
		Add<ParticleEmitter>(go).emit = false;
		Add<ParticleToggle>(go);
		return go;
	}

	/// <summary>Fireworks: an effect whose emission the quality level scales.</summary>
	static GameObject Fireworks(string name)
	{
		var go = Effect(name);
		Add<ParticleCountQuality>(go);
		return go;
	}

	/// <summary>Lightning: an effect whose particles go toward the target that "SetTarget" gives.</summary>
	static GameObject Lightning(string name)
	{
		var go = Effect(name);
		Add<ParticleAim>(go);
		return go;
	}

	/// <summary>The new-game overlay: a flash over the screen, hidden until "SetVisible" shows it.</summary>
	static GameObject Overlay()
	{
		// At z = -1 the overlay lies between the camera at z = -10 and the scene objects at z = 0.
		// It starts with its renderer disabled.
		var overlay = Model("New Game Overlay", null, 0f, 0f, -1f);
		overlay.enabled = false;
		return Add<RendererVisibility>(overlay.gameObject).gameObject;
	}

	static ZoomInOut Zoom(GameObject go)
	{
		var zoom = Add<ZoomInOut>(go);
		// An out scale of zero makes the object grow from nothing when it zooms in.
		zoom.outScale = Vector3.zero;
		return zoom;
	}

	/// <summary>GUIBase's code dialog; its tokens are this scene's own plain values, with a trial of one hour.</summary>
	static void CodeDialog(GUIBase gui, GameObject manager)
	{
		// The data is 130 characters counting up from '0'. Because of i % 75, the sequence starts
		// over at i = 75.
		gui.data = string.Concat(Enumerable.Range(0, 130).Select(i => (char)('0' + i % 75)));
		gui.text = new[] { "", "", "", "", "" };
		gui.token1 = "TrialTimeLeft";
		gui.token2 = "Countdown";
		gui.token3 = 3600;
		gui.token4 = " left in the trial";
		gui.token5 = "TrialCode";
		gui.token6 = "Thank you!";
		gui.token7 = "The code is accepted";
		gui.token8 = "Save";
		gui.token9 = "TrialExpired";
		gui.token10 = 0;
		gui.token11 = 1;
		gui.token12 = "Later";
		gui.token13 = "Quit";
		gui.yayCrumb = Crumb("code accepted");
		gui.nayCrumb = Crumb("code later");
		gui.fireworks = Fireworks("Code Fireworks");
		gui.codeDialog = Dialog("Code Dialog", d =>
		{
			gui.title = Text("Code Title", d, 0.5f, 0.8f, "Enter your code");
			// Five segment texts sit at x = 0.2 to 0.8, in steps of 0.15.
			gui.segments = Enumerable.Range(0, 5).Select(i => Text("Segment " + i, d, 0.2f + i * 0.15f, 0.6f)).ToArray();
			gui.timeLeftText = Text("Time Left", d, 0.5f, 0.45f);
			// Enter Code responds in the Uninitiated state, while Code Later and Visit Website
			// respond in the CodeBox state.
			gui.codeEnterButton = Button("Enter Code", d, 0.3f, 0.3f, manager, "GUIBaseCodePressed", States.Uninitiated);
			gui.cancelButton = Button("Code Later", d, 0.5f, 0.3f, manager, "GUIBaseCancelPressed", States.CodeBox);
			// The later text is a child of the cancel button and shows token12, "Later".
			gui.laterText = Text("Later Text", gui.cancelButton.transform, 0.5f, 0.3f, gui.token12);
			Button("Visit Website", d, 0.7f, 0.3f, manager, "VisitDralebexPressed", States.CodeBox);
		});
	}

	/// <summary>Custom containers named by the code, each ending with "DoneCustom".</summary>
	static Dictionary<string, string[]> Customs(params string[] names) { return names.ToDictionary(n => n, n => new[] { "DoneCustom" }); }

	/// <summary>
	/// The character and its animations. Every container the code names holds an animation "0" of
	/// blank frames whose frame messages go to the Game Manager; customs maps further containers
	/// under animationsContainer to their frame messages.
	/// </summary>
	static void Character(CharacterManager character, GameObject manager, string[] newGame, Dictionary<string, string[]> customs)
	{
		var root = Make("Character").transform;
		character.characterMesh = Model("Character Face", root, -4f, -2f);
		character.characterSpeaker = Add<AudioSource>(root.gameObject);
		// The bubble origin and the centre of the face are the same transform as the face model.
		character.characterBubbleOrigin = character.centerOfFace = character.characterMesh.transform;
		character.textBubblesContainer = Make("Text Bubbles", root).transform;
		var bubble = Add<TextBubble>(Make("Bubble"));
		Add<GUIText>(bubble.gameObject);
		Host.MakePrefab(bubble);
		// Every public Texture2D field of CharacterManager gets a blank texture named after that
		// field.
		foreach (var eye in typeof(CharacterManager).GetFields().Where(f => f.FieldType == typeof(Texture2D)))
			eye.SetValue(character, Tex(eye.Name));

		var containers = Make("Reactions", root).transform;
		// Each container gets one more frame than it has messages, each frame lasting 0.5 s. For
		// example, Idle with "DoneIdle" gets textures "Idle 0" and "Idle 1" and messages "" and
		// "DoneIdle", so only the last frame sends a message.
		Transform Container(Transform parent, string name, params string[] messages)
		{
			var container = Make(name, parent).transform;
			var animation = Add<SpriteAnimation>(Make("0", container));
			int frames = messages.Length + 1;
			animation.textures = Enumerable.Range(0, frames).Select(i => Tex(name + " " + i)).ToArray();
			animation.times = Enumerable.Repeat(0.5f, frames).ToArray();
			animation.messagee = manager;
			animation.messagesToMessagee = new[] { "" }.Concat(messages).ToArray();
			// The sound array has one empty slot per frame, so the frames play no sound.
			animation.sounds = new AudioClip[frames];
			animation.textToDisplay = Enumerable.Repeat("", frames).ToArray();
			animation.bubblePrefab = bubble;
			return container;
		}
		// Talk writes the spoken line into frame 0, so the bubble text goes with the frame that
		// sends no message.
		Transform Talk(string name, string line, params string[] messages)
		{
			var container = Container(containers, name, messages);
			(container.Find("0").GetComponent(typeof(SpriteAnimation)) as SpriteAnimation).textToDisplay[0] = line;
			return container;
		}
		character.idleContainer = Container(containers, "Idle", "DoneIdle");
		character.sillyContainer = Talk("Silly", "Boo!", "DoneSilly");
		character.hintContainer = Talk("Hint", "Watch closely!", "DoneHint");
		character.welcomeLateContainer = Talk("Welcome Late", "Up late?", "DoneWelcome");
		character.welcomeMorningContainer = Talk("Welcome Morning", "Good morning!", "DoneWelcome");
		character.welcomeAfternoonContainer = Talk("Welcome Afternoon", "Good afternoon!", "DoneWelcome");
		character.welcomeEveningContainer = Talk("Welcome Evening", "Good evening!", "DoneWelcome");
		// The new-game sequence is the scene's own list, so its frame count depends on the scene:
		// 3 for Fallacy and 14 for Remembrance.
		character.newGameContainer = Talk("New Game", "Here we go!", newGame);
		character.prodContainer = Talk("Prod", "Your move!", "DoneProd");
		character.goodMoveContainer = Talk("Good Move", "Nice!", "DoneGoodMove");
		character.badMoveContainer = Talk("Bad Move", "Oops!", "DoneBadMove");
		character.indifferentMoveContainer = Talk("Indifferent Move", "Hmm.", "DoneIndifferentMove");
		character.excellentMoveContainer = Talk("Excellent Move", "Brilliant!", "DoneExcellentMove");
		character.horribleMoveContainer = Talk("Horrible Move", "Ouch!", "DoneHorribleMove");
		character.winContainer = Talk("Win", "You win!", "DoneWin");
		// Custom containers go under the animations container, not under Reactions. Reaction looks
		// up "Level Intro" there.
		character.animationsContainer = Make("Animations", root).transform;
		foreach (var custom in customs)
			Container(character.animationsContainer, custom.Key, custom.Value);
	}

	/// <summary>
	/// The dialogs that every game's UI manager shares (exit, options, new game, end game), wired
	/// into the fields of the same names; extra adds a game's own parts to the new-game dialog.
	/// </summary>
	static Dictionary<string, object> Dialogs(GameObject manager, Action<Transform> extra = null)
	{
		// The keys are the field names that Wire matches on the game's UI manager. Entries written
		// inside the callbacks are in place by the time this method returns, because Dialog runs
		// each callback before it returns.
		var fields = new Dictionary<string, object>();
		fields["exitDialogBox"] = Dialog("Exit Dialog", d =>
		{
			Text("Exit Question", d, 0.5f, 0.6f, "Really quit?");
			Button("Exit Confirm", d, 0.4f, 0.4f, manager, "ExitDialogConfirm", InDialog);
			Button("Exit Cancel", d, 0.6f, 0.4f, manager, "ExitDialogCancel", InDialog);
		});
		fields["optionsDialogBox"] = Dialog("Options Dialog", d =>
		{
			// These entries are added from inside the callback, which runs during the Dialog call.
			fields["soundVolumeText"] = Text("Sound Volume", d, 0.5f, 0.7f);
			fields["musicVolumeText"] = Text("Music Volume", d, 0.5f, 0.6f);
			Button("Sound Down", d, 0.3f, 0.7f, manager, "OptionsSoundDecrease", InDialog);
			Button("Sound Up", d, 0.7f, 0.7f, manager, "OptionsSoundIncrease", InDialog);
			Button("Music Down", d, 0.3f, 0.6f, manager, "OptionsMusicDecrease", InDialog);
			Button("Music Up", d, 0.7f, 0.6f, manager, "OptionsMusicIncrease", InDialog);
			fields["fullScreenCheckbox"] = Toggle("Full Screen", d, 0.5f, 0.5f, manager, "OptionsUseFullScreenPressed", InDialog);
			Button("Options OK", d, 0.4f, 0.3f, manager, "OptionsDialogConfirm", InDialog);
			Button("Options Cancel", d, 0.6f, 0.3f, manager, "OptionsDialogCancel", InDialog);
		});
		fields["newGameDialog"] = Dialog("New Game Dialog", d =>
		{
			Text("New Game Title", d, 0.5f, 0.85f, "New Game");
			Button("New Game OK", d, 0.4f, 0.2f, manager, "NewGameConfirmPressed", States.NewGameDialog);
			var cancel = Button("New Game Cancel", d, 0.6f, 0.2f, manager, "NewGameCancelPressed", States.NewGameDialog);
			// The quit and cancel texts share one spot under the cancel button and are stored as
			// GameObjects, so they fill only GameObject fields.
			fields["quitText"] = Text("Quit Text", cancel.transform, 0.6f, 0.2f, "Quit").gameObject;
			fields["cancelText"] = Text("Cancel Text", cancel.transform, 0.6f, 0.2f, "Cancel").gameObject;
			fields["graphContainer"] = Place("Graph Container", d, 0.5f, 0.5f);
			// The game's own parts go in last, under the new-game dialog, so they are hidden and
			// shown with it.
			extra?.Invoke(d);
		});
		// The graph is built outside every dialog and is stored only as a prefab.
		var graph = Add<Graph>(Image("Graph", null, 0.5f, 0.5f).gameObject);
		graph.material = new Material();
		graph.blankGraphAlert = Text("No Games Yet", graph.transform, 0.5f, 0.5f, "No games played yet").gameObject;
		fields["graphPrefab"] = Host.MakePrefab(graph.transform);
		fields["endGameDialog"] = Dialog("End Game Dialog", d =>
		{
			fields["finalScore"] = Text("Final Score", d, 0.5f, 0.8f);
			fields["stats"] = Text("Stats", d, 0.5f, 0.65f);
			fields["brainUsage"] = Text("Brain Usage", d, 0.5f, 0.5f);
			fields["newPersonalBest"] = Text("Personal Best", d, 0.5f, 0.4f);
			// The brag button is stored as a GameObject; the OK and Quit buttons are not stored.
			fields["endGameSendToAFriend"] = Button("Brag", d, 0.3f, 0.2f, manager, "EndBragPressed", States.EndGameDialog).gameObject;
			Button("End OK", d, 0.5f, 0.2f, manager, "EndDialogConfirm", States.EndGameDialog);
			Button("End Quit", d, 0.7f, 0.2f, manager, "EndDialogCancel", States.EndGameDialog);
		});
		return fields;
	}
}
