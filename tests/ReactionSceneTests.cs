/*
 * Plays Reaction course 0 through the runner by clicking balls. It checks chain bursts, ball
 * growth, shot counts, scoring and retries. Balls lists the live ReactionBall children of the ball
 * sack. BallAt finds one by its grid cell from its local position. Hit clicks each ball by name
 * plus its 1-based index among balls with that name, then waits 1.5 seconds for the chain to
 * settle.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Reaction, course 0, played through the player's runner.</summary>
public class ReactionSceneTests : Play
{
	static ReactionManager Game { get { return ReactionManager.instance; } }

	void NewGame()
	{
		ToCodeDialog("Reaction");
		Run("click Code Later");
		Until(() => StateManager.instance.State == States.NewGameDialog);
		Run("click New Game OK");
		Until(() => StateManager.instance.State == States.Playing);
	}

	static ReactionBall[] Balls()
	{
		// Where(b => b) drops children with no ReactionBall and destroyed ones through Object's
		// bool conversion.
		return Game.ballSack.Cast<Transform>().Select(t => t.GetComponent(typeof(ReactionBall)) as ReactionBall).Where(b => b).ToArray();
	}

	static ReactionBall BallAt(int row, int column)
	{
		// Cell (row, column) lies column × Spacing to the right and row × Spacing down; with a
		// spacing of 1, (3, 2) sits at (2, -3, 0). Single throws unless exactly one ball is within
		// 0.1.
		return Balls().Single(b => (b.transform.localPosition - new Vector3(column * Game.Spacing, row * -Game.Spacing, 0)).magnitude < 0.1f);
	}

	/// <summary>Clicks the ball in each cell in turn, waiting for its chain.</summary>
	void Hit(params int[] cells)
	{
		for (int i = 0; i < cells.Length; i += 2)
		{
			ReactionBall ball = BallAt(cells[i], cells[i + 1]);
			// The index tells apart balls that share a name, as clones do.
			Run("click " + ball.name + " " + (Array.IndexOf(Balls().Where(b => b.name == ball.name).ToArray(), ball) + 1));
			runner.Wait(1.5f);
		}
	}

	void NextLevel(int level)
	{
		// Waits for both the new level number and its balls to be laid out.
		Until(() => LevelManager.instance.Level == level && Balls().Length > 0);
	}

	[Fact]
	public void BurstChainClearsTheBallsItReachesAndGrowsTheOnesItDoesNotBurst()
	{
		NewGame();
		Hit(3, 2);
		Assert.Empty(Balls());
		Assert.Equal(0, Game.BallCount);
		NextLevel(2);

		// (3,2) bursts (3,6); their particles grow (1,2), (6,2) and (6,6) to the largest size and end there.
		Hit(3, 2);
		Assert.Equal(3, Game.BallCount);
		Assert.All(new[] { BallAt(1, 2), BallAt(6, 2), BallAt(6, 6) }, b => Assert.Equal(3, b.size));
		Assert.Equal(3, Balls().Length);
		Hit(1, 2);
		Assert.Empty(Balls());
		NextLevel(3);

		// Upward, the particle from (4,4) ends at (3,4) and never reaches (1,4).
		Hit(4, 4);
		Assert.Equal(new[] { 3, 3, 2 }, new[] { BallAt(3, 4).size, BallAt(5, 4).size, BallAt(1, 4).size });
		Assert.Equal(5, Game.BallCount);
	}

	[Fact]
	public void EaglesBirdiesAndParsAreCountedAndScored()
	{
		NewGame();
		Hit(3, 2);
		NextLevel(2);
		Hit(1, 2, 6, 2, 6, 6, 3, 2);
		NextLevel(3);
		Hit(5, 4, 3, 2, 3, 2, 3, 4);
		Until(() => StateManager.instance.State == States.EndGameDialog);

		Assert.Equal(new[] { 1, 1, 1 }, new[] { Game.eagles, Game.birdies, Game.pars });
		// Level 1 takes one shot and levels 2 and 3 take four each, which makes 9.
		Assert.Equal(9, Game.TotalShots);
		// ((3 * 12 - 9) * 1000 + 4000 + 3000 + 2000) * difficulty 1.
		Assert.Equal(36000, Game.lastScore);
		Assert.Contains("Final Score: 36,000", Screen());
		Assert.Contains("Total Shots: 9 (Par 12)\nEagles: 1\nBirdies: 1\nPars: 1", Screen());
	}

	[Fact]
	public void RetryKeepsThePenaltiesAndAddsOne()
	{
		NewGame();
		Hit(3, 2);
		NextLevel(2);
		Hit(1, 2, 6, 2, 6, 6);
		Assert.Equal(4, Game.TotalShots);
		Run("click Retry", "wait 0.5");
		// The retry drops the three shots taken on level 2 and leaves one penalty shot, so the
		// total is level 1's shot plus 1.
		Assert.Equal(1, Game.Shots);
		Assert.Equal(2, Game.TotalShots);
		Assert.Equal(2, BallAt(1, 2).size);
		Assert.Equal(5, Game.BallCount);

		Hit(1, 2, 6, 2);
		Run("click Retry", "wait 0.5");
		// A second retry leaves two penalty shots, so the total is 1 + 2 = 3.
		Assert.Equal(2, Game.Shots);
		Assert.Equal(3, Game.TotalShots);
	}

	[Fact]
	public void ARetryJustAfterALevelIsClearedReplaysThatLevel()
	{
		NewGame();
		Run("click Huge Ball(Clone)");
		Until(() => Game.DropSack.childCount == 0);
		// Retrying as soon as the drop sack empties, before the next level shows, must replay
		// level 1 and leave no eagle recorded.
		Run("click Retry", "wait 3");
		Assert.Equal(1, LevelManager.instance.Level);
		Assert.Equal(0, Game.eagles);
	}
}
