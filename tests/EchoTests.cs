using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Echo, the scene "Simon", played through the player's runner.</summary>
public class EchoTests : Play
{
	/// <summary>Past the splash and the code dialog, between games.</summary>
	void BetweenGames()
	{
		ToCodeDialog("Simon");
		Run("click Code Later");
		Until(() => StateManager.instance.State == States.BetweenGames);
	}

	void NewGame()
	{
		BetweenGames();
		Run("wait 0.5", "key space", "wait 0.5", "click New Game OK");
		Until(() => EchoManager.instance.AwaitingInput);
	}

	/// <summary>Echoes the sequence, by key for even notes and by click for odd ones; wrong replaces the last note.</summary>
	void Echo(bool wrong = false)
	{
		var notes = EchoManager.instance.game.Sequence.Cast<int>().ToList();
		if (wrong) notes[^1] = (notes[^1] + 1) % 4;
		for (int i = 0; i < notes.Count; i++)
		{
			EchoButton button = EchoManager.instance.buttons[notes[i]];
			Run(i % 2 == 0 ? "key " + button.m_ButtonName : "click " + button.name);
		}
		runner.Frames(1);
	}

	[Fact]
	public void EchoedNotesRaiseTheScore()
	{
		NewGame();
		Assert.Contains("sound: note", output.ToString());
		Echo();
		Assert.True(ScoreManager.instance.Score > 0);
		Until(() => EchoManager.instance.AwaitingInput);
		int score = ScoreManager.instance.Score;
		Echo();
		Assert.True(ScoreManager.instance.Score > score);
	}

	[Fact]
	public void AWrongNoteEndsTheRoundAndTheSkillFalls()
	{
		PlayerPrefs.SetFloat("EchoSkill", 20f);
		PlayerPrefs.SetInt("EchoLosingStreak", 2);
		NewGame();
		Echo(wrong: true);
		Assert.False(EchoManager.instance.AwaitingInput);
		Until(() => EchoManager.instance.Skill < 20f);
		Assert.Equal(18f, EchoManager.instance.Skill);
		Assert.Equal(18f, PlayerPrefs.GetFloat("EchoSkill"));
	}

	[Fact]
	public void WinningEveryLegEndsWithTheGoodEnding()
	{
		// With this seed the ending's 35% draw fails, so only the legs won can bring the good ending.
		Host.Seed = 1;
		NewGame();
		// Each leg is echoed to its end; the finale is then lost at once, which counts no leg.
		while (true)
		{
			Until(() => EchoManager.instance.AwaitingInput);
			bool finale = EchoManager.instance.congratulationsText.text.StartsWith("Final Round");
			Echo(wrong: finale);
			if (finale) break;
		}
		Until(() => Screen().Contains("[End Game - "), 30);
		Assert.Contains("[End Game - Good 0]", Screen());
	}

	[Fact]
	public void CodeDialogCancelReturnsWhileTimeIsLeftAndKeepsIt()
	{
		ToCodeDialog("Simon");
		Run("wait 3", "click Code Later");
		Assert.NotEqual(States.CodeBox, StateManager.instance.State);
		Assert.DoesNotContain("Code Dialog", Screen());
		Run("quit");
		int left = PlayerPrefs.GetInt("TrialTimeLeft");
		Assert.InRange(left, 3590, 3597);

		ToCodeDialog("Simon");
		Run("wait 1");
		string shown = Screen().Split('\n').Single(l => l.StartsWith("Code Dialog/Time Left: "));
		Assert.InRange(TimeSpan.ParseExact(shown.Substring(23, 5), @"mm\:ss", null).TotalSeconds, left - 3, left);
	}

	[Fact]
	public void CodeDialogCancelQuitsOnceTheTrialHasRunOut()
	{
		PlayerPrefs.SetInt("TrialTimeLeft", 1);
		ToCodeDialog("Simon");
		Run("wait 2");
		Assert.Contains("Later Text: Quit", Screen());
		Run("click Code Later");
		Assert.True(runner.Quitted);
		Assert.Equal(1, PlayerPrefs.GetInt("TrialExpired"));
	}

	[Fact]
	public void OptionsVolumeStepsAreKept()
	{
		BetweenGames();
		Run("click Options Button", "click Sound Down", "click Sound Down", "click Music Up", "click Options OK");
		Assert.Equal(States.BetweenGames, StateManager.instance.State);
		Assert.Equal(8, PlayerPrefs.GetInt("SoundVolume"));
		BetweenGames();
		Run("click Options Button");
		Assert.Contains("Sound Volume: 80%", Screen());
		Assert.Contains("Music Volume: 100%", Screen());
	}

	[Fact]
	public void ExitDialogCancelUnpausesAndRestoresTheState()
	{
		BetweenGames();
		Run("click Exit Button");
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(States.DialogBox, StateManager.instance.State);
		Assert.Contains("Exit Dialog/Exit Question", Screen());
		// The exit dialog pauses the game but not its music.
		Assert.True(AudioManager.instance.audio.isPlaying);
		Run("click Exit Cancel");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(States.BetweenGames, StateManager.instance.State);
		Assert.False(runner.Quitted);
	}
}
