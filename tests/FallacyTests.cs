/*
 * Plays the first quiz of the Fallacy scene through the runner by clicking answer buttons. It
 * checks scoring, the aced flag, the one-time brain bonus and the encyclopedia widget. StartQuiz
 * runs from the splash to the new-game dialog. PlayQuiz must then be called with that dialog open.
 * It answers each shown question by looking it up among the first quiz's questions and the
 * sillies.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class FallacyTests : Play
{
	/// <summary>Plays the first quiz from the new-game dialog by clicks; the question at wrongAt (0 is the first real one) gets a wrong answer.</summary>
	void PlayQuiz(int wrongAt = -1)
	{
		Run("click New Game OK");
		FallacyManager game = FallacyManager.instance;
		FallacyData data = FallacyData.instance;
		int real = 0;
		while (StateManager.instance.State != States.EndGameDialog)
		{
			Until(() => game.AwaitingInput || StateManager.instance.State == States.EndGameDialog);
			if (!game.AwaitingInput) break;
			string question = game.questionDisplay.Text;
			// The shown text is matched against the real questions and then the sillies; First
			// throws if it matches neither.
			FallacyData.QuestionData set = data.Quizzes[0].Questions.Concat(data.Sillies).First(q => q.Question == question);
			bool silly = data.Sillies.Contains(set);
			int right = Array.FindIndex(game.buttons, b => b.Text == set.Answer);
			// Only real questions advance the counter, so a wrongAt of 1 misses the second real
			// question whatever sillies come between. The wrong pick is the next button, with D
			// wrapping to A.
			int pick = !silly && real++ == wrongAt ? (right + 1) % 4 : right;
			Run("click Answer " + "ABCD"[pick]);
			Assert.False(game.AwaitingInput);
		}
		// Every real question of the quiz must have been shown exactly once.
		Assert.Equal(data.Quizzes[0].Questions.Length, real);
	}

	void StartQuiz()
	{
		Start("Fallacy", "wait 9", "click Code Later", "wait 1", "key space", "wait 1");
		Assert.Contains("Quiz Choice: #1: Everyday Arguments", Screen());
	}

	[Fact]
	public void QuizAllRightIsAcedAndGivesTheBrainBonusOnce()
	{
		StartQuiz();
		PlayQuiz();

		Assert.Equal(5f, FallacyManager.instance.lastBrainBonus);
		Assert.Equal(5f, BrainManager.instance.BrainUsage);
		Assert.Contains("Correct: 4/4", Screen());
		Assert.Contains("Personal Best: Aced!", Screen());
		Assert.Equal(1, PlayerPrefs.GetInt("FallacyQuiz0Aced"));

		Run("click End OK", "wait 1", "click New Game Button");
		Assert.Contains("Aced Quizzes: Quizzes Aced: 1", Screen());
		PlayQuiz();

		// Acing the same quiz again gives only a token bonus and leaves the usage at 5.
		Assert.Equal(0.00001f, FallacyManager.instance.lastBrainBonus);
		Assert.Equal(5f, BrainManager.instance.BrainUsage);
	}

	[Fact]
	public void NewGameEffectsAndTheEndAreReceivedAndTheFireworksEmit()
	{
		StartQuiz();
		PlayQuiz(1);

		Assert.DoesNotContain("has no receiver", log.ToString());
		Assert.True(FallacyManager.instance.fireworksContainer.particleEmitter.emit);
	}

	[Fact]
	public void QuizWithAWrongAnswerIsNotAced()
	{
		StartQuiz();
		PlayQuiz(1);

		Assert.Contains("Correct: 3/4", Screen());
		Assert.Contains("Final Score: 30,000", Screen());
		Assert.Equal(0f, BrainManager.instance.BrainUsage);
		Assert.Equal(0, PlayerPrefs.GetInt("FallacyQuiz0Aced"));
	}

	[Fact]
	public void EncyclopediaShowsItsFallacyOnlyWhilePlaying()
	{
		StartQuiz();
		GameObject widget = Host.FindActive("Encyclopedia", 2);
		// Hovering before play has started must show no encyclopedia entry.
		Host.MouseEvent(widget, "OnMouseEnter");
		runner.Wait(2);
		Assert.DoesNotContain("Encyclopedia Title", Screen());

		Run("click New Game OK");
		Until(() => FallacyManager.instance.AwaitingInput);
		Host.MouseEvent(widget, "OnMouseEnter");
		runner.Wait(2);
		Assert.Contains("Encyclopedia Title: Straw Man", Screen());
		Assert.Contains("Encyclopedia Body: Answering a weaker", Screen());
	}
}
