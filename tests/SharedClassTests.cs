/*
 * Drives the shared managers through Play. The first test builds a probe scene with a
 * CharacterManager whose sprite animations send frame messages to a Recorder on the same object,
 * play sounds and show text bubbles, with one animation chained after another and an idle
 * container to fall back to. The other tests open the trial-code dialog and check code validation,
 * which buttons show in which state, and that pause stops time and music and then restores the
 * state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The shared managers and the character, through the first commit's code.</summary>
public class SharedClassTests : Play
{
	/// <summary>Notes the frame messages that reach the character's Game Manager.</summary>
	public class Recorder : MonoBehaviour
	{
		/// <summary>
		/// Static, so it outlives each scene; the test clears it before building its own.
		/// </summary>
		public static List<string> heard = new List<string>();
		void First() { heard.Add("First"); }
		void Second() { heard.Add("Second"); }
		void Third() { heard.Add("Third"); }
	}

	/// <summary>
	/// The arrays are parallel by frame: frame i shows texture name+i for 0.1 seconds, sends
	/// messages[i] to the messagee, plays sounds[i] and shows texts[i]. The test expects an empty
	/// message to send nothing and a null clip to play nothing.
	/// </summary>
	static SpriteAnimation Animation(Transform parent, string name, GameObject messagee, TextBubble bubble, string[] messages, AudioClip[] sounds, string[] texts)
	{
		var animation = Scenes.Add<SpriteAnimation>(Scenes.Make(name, parent));
		animation.textures = messages.Select((m, i) => Host.MakeTexture(name + i)).ToArray();
		animation.times = messages.Select(m => 0.1f).ToArray();
		animation.messagee = messagee;
		animation.messagesToMessagee = messages;
		animation.sounds = sounds;
		animation.textToDisplay = texts;
		animation.bubblePrefab = bubble;
		return animation;
	}

	[Fact]
	public void CharacterPlaysFrameMessagesSoundsAndTextsInOrderThenChainsAndFallsBackToIdle()
	{
		Recorder.heard.Clear();
		Host.RegisterScene("Probe", () =>
		{
			var camera = Scenes.Add<Camera>(Scenes.Make("Camera"));
			camera.tag = "MainCamera";
			var manager = Scenes.Make("Game Manager");
			Scenes.Add<Recorder>(manager);
			var character = Scenes.Add<CharacterManager>(manager);
			character.characterMesh = Scenes.Add<Renderer>(Scenes.Make("Face"));
			character.characterBubbleOrigin = character.characterMesh.transform;
			character.characterSpeaker = Scenes.Add<AudioSource>(character.characterMesh.gameObject);
			character.textBubblesContainer = Scenes.Make("Bubbles").transform;
			var bubble = Host.MakePrefab(Scenes.Add<TextBubble>(Scenes.Make("Bubble")));
			Scenes.Add<GUIText>(bubble.gameObject);
			character.idleContainer = Scenes.Make("Idle").transform;
			// The idle animation is named "0", so its first texture is "00", the name checked once
			// the character falls back to idle.
			Animation(character.idleContainer, "0", manager, bubble, new[] { "" }, new AudioClip[1], new[] { "" });
			character.animationsContainer = Scenes.Make("Animations").transform;
			var talk = Scenes.Make("Talk", character.animationsContainer).transform;
			// Frame 0 plays "hello" and shows "Hello", frame 1 sends First with no sound, and
			// frame 2 sends Second, plays "bye" and shows "Bye".
			var first = Animation(talk, "0", manager, bubble, new[] { "", "First", "Second" },
				new[] { Host.MakeClip("hello", 0.1f), null, Host.MakeClip("bye", 0.1f) }, new[] { "Hello", "Hello", "Bye" });
			// Sends Third on its first frame and nothing on its second; after it ends, the test
			// expects the character to be idle.
			first.animationToStartAfterThisOneIsFinished = Animation(character.animationsContainer, "Then", manager, bubble, new[] { "Third", "" }, new AudioClip[2], new[] { "", "" });
		});
		Start("Probe");
		// One frame lets the new scene's objects start before an animation is asked for.
		runner.Frames(1);
		// "Talk" holds a single animation, so the random pick can only be "first".
		CharacterManager.instance.PlayRandomAnimationUsingContainer("Talk");
		Assert.Equal(CharacterManager.States.custom, CharacterManager.instance.State);
		Assert.Contains("Bubbles/Bubble(Clone): Hello", Screen());
		runner.Frames(8);
		Assert.Equal(new[] { "First", "Second" }, Recorder.heard);
		// Only two sounds are logged, because frame 1's clip is null.
		Assert.Equal("sound: hello\nsound: bye\n", output.ToString().Replace("\r", ""));
		Assert.Contains("Bubbles/Bubble(Clone): Bye", Screen());
		runner.Frames(20);
		Assert.Equal(new[] { "First", "Second", "Third" }, Recorder.heard);
		Assert.Equal(CharacterManager.States.idle, CharacterManager.instance.State);
		Assert.Equal("00", CharacterManager.instance.characterMesh.material.mainTexture.name);
	}

	[Fact]
	public void CodesOfTheWrongLengthShapeLetterRunsOrChecksumAreRefused()
	{
		ToCodeDialog("Simon");
		GUIBase gui = GUIBase.instance;
		// Each rejected code differs from the fifth in one way: a short last group, a "+" in place
		// of a "-", an X in the second group, or three letters in the first group. The fifth keeps
		// the shape and is still refused.
		Assert.False(gui.Valid("12AB-FV12-34GN-5678-NZ9"));
		Assert.False(gui.Valid("12AB+FV12-34GN-5678-NZ90"));
		Assert.False(gui.Valid("12AB-XV12-34GN-5678-NZ90"));
		Assert.False(gui.Valid("1ABC-FV12-34GN-5678-NZ90"));
		Assert.False(gui.Valid("12AB-FV12-34GN-5678-NZ90"));
		// Typed segments show as entered, lower case included, but no valid code is saved and the
		// state stays CodeBox.
		Run("type 12ab", "type FV12");
		Assert.Contains("Segment 0: 12ab", Screen());
		Assert.Contains("Segment 1: FV12", Screen());
		Assert.Equal(States.CodeBox, StateManager.instance.State);
		Assert.Equal("", PlayerPrefs.GetString("TrialCode"));
	}

	[Fact]
	public void ButtonsShowOnlyInTheirStates()
	{
		ToCodeDialog("Simon");
		Assert.Contains("Code Dialog/Code Later", Screen());
		Assert.DoesNotContain("Code Dialog/Enter Code", Screen());
		Assert.DoesNotContain("New Game Button", Screen());
		StateManager.instance.State = States.Playing;
		Assert.Contains("New Game Button", Screen());
		Assert.DoesNotContain("Code Dialog/Code Later @", Screen());
		// Moving from the code dialog to Playing records CodeBox as the previous state.
		Assert.Equal(States.CodeBox, StateManager.instance.PreviousState);
	}

	[Fact]
	public void PauseStopsTimeAndAudioThenRestoresTheState()
	{
		ToCodeDialog("Simon");
		StateManager.instance.State = States.Playing;
		AudioSource music = AudioManager.instance.audio;
		Assert.True(music.isPlaying);
		// Pausing sets the time scale to 0, switches to the Paused state and stops the music;
		// unpausing undoes all three and returns to Playing.
		PauseManager.instance.Paused = true;
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(States.Paused, StateManager.instance.State);
		Assert.False(music.isPlaying);
		PauseManager.instance.Paused = false;
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(States.Playing, StateManager.instance.State);
		Assert.True(music.isPlaying);
	}
}
