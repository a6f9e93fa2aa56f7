/*
 * Builds a probe Game Manager carrying GameNameManager, HighscoreManager, ScoreManager and
 * LevelManager, with a label object for the score and one for the level. Each test loads that
 * scene and checks one behaviour: the startup scene handing over to the named scene, the capped
 * high-score list kept under the game-name prefix, the state history, and the text of the labels.
 */
using UnityEngine;
using Xunit;

public class SharedManagerTests : Play
{
	static GameObject Managers(string gameName)
	{
		var go = Scenes.Make("Game Manager");
		Scenes.Add<GameNameManager>(go).gameName = gameName;
		Scenes.Add<HighscoreManager>(go);
		var score = Scenes.Add<ScoreManager>(go);
		score.scoreTextObject = Scenes.Add<GUIText>(Scenes.Make("Score"));
		var level = Scenes.Add<LevelManager>(go);
		level.levelTextObject = Scenes.Add<GUIText>(Scenes.Make("Level"));
		level.displayPrefix = true;
		level.postfix = "!";
		return go;
	}

	[Fact]
	public void StartupLoadsTheSceneItNamesAfterItsWait()
	{
		// The runner starts in the Startup scene, which loads Probe only after its wait, here two
		// more frames.
		runner = new Runner("Probe");
		Host.RegisterScene("Probe", () => Managers("Echo"));
		runner.Frames(1);
		Assert.Equal("Startup", Application.loadedLevelName);
		runner.Frames(2);
		Assert.Equal("Probe", Application.loadedLevelName);
		Assert.NotNull(Object.FindObjectOfType(typeof(GameNameManager)));
	}

	[Fact]
	public void HighscoresKeepTwentyUnderTheGamePrefixDroppingTheOldest()
	{
		Host.RegisterScene("Probe", () => Managers("Echo"));
		Host.LoadScene("Probe");
		// Twenty-two scores against a cap of 20: the two oldest (1 and 2) drop, so slot 0 holds 3
		// and slot 19 holds 22. Another game's name has no scores.
		for (int score = 1; score <= 22; score++) HighscoreManager.instance.AddScore(score);
		Assert.Equal(20, HighscoreManager.instance.NumberOfScores("Echo"));
		Assert.Equal(3, PlayerPrefs.GetInt("EchoScore0"));
		Assert.Equal(22, PlayerPrefs.GetInt("EchoScore19"));
		Assert.Equal(0, HighscoreManager.instance.NumberOfScores("Sudoku"));

		// Five does not beat the best of 22, so WasBestScore is 0; a later 30 becomes the best and
		// sets it to 1.
		HighscoreManager.instance.AddScore(5);
		Assert.Equal(22, PlayerPrefs.GetInt("EchoBestScore"));
		Assert.Equal(5, PlayerPrefs.GetInt("EchoLastScore"));
		Assert.Equal(0, PlayerPrefs.GetInt("EchoWasBestScore"));
		HighscoreManager.instance.AddScore(30);
		Assert.Equal(30, PlayerPrefs.GetInt("EchoBestScore"));
		Assert.Equal(1, PlayerPrefs.GetInt("EchoWasBestScore"));
	}

	[Fact]
	public void SettingTheSameStateTwiceKeepsTheStateBeforeIt()
	{
		Host.RegisterScene("Probe", () => Scenes.Add<StateManager>(Managers("Echo")));
		Host.LoadScene("Probe");
		StateManager.instance.State = States.Playing;
		StateManager.instance.State = States.Paused;
		// Setting Paused a second time leaves the previous state at Playing rather than changing
		// it to Paused.
		StateManager.instance.State = States.Paused;
		Assert.Equal(States.Playing, StateManager.instance.PreviousState);
	}

	[Fact]
	public void ScoreAndLevelLabelsFollowTheirValues()
	{
		Host.RegisterScene("Probe", () => Managers("Reaction"));
		Host.LoadScene("Probe");
		// One step lets the labels show the starting score of 0.
		Host.Step();
		Assert.Equal("Reaction Score: 0", ScoreManager.instance.scoreTextObject.text);
		ScoreManager.instance.Score = 12345;
		LevelManager.instance.Level = 3;
		// 12345 appears as "12,345" after the game-name prefix, and the level label adds the
		// prefix and the "!" postfix: "Reaction Level: 3!".
		Assert.Contains("Score: Reaction Score: 12,345", Screen());
		Assert.Contains("Level: Reaction Level: 3!", Screen());
	}
}
