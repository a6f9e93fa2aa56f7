/*
 * Plays a NovaSweeper board of 9 by 9 tiles through the runner, using real mouse moves and
 * presses. It checks the first click, flooding from zeros, the flag and unsure cycle, and winning
 * and losing. Tap turns a tile's world position into screen coordinates for the mouse. Private and
 * Tiles read the board's non-public fields by reflection, so the tests can see where the novas
 * lie. Row reads the board's text mesh, which has one line per row and one character per tile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class NovaSweeperTests : Play
{
	NovaSweeperManager Manager { get { return NovaSweeperManager.instance; } }
	NovaSweeperBoard Board { get { return Manager.board; } }

	T Private<T>(string field)
	{
		// If the field is renamed, GetField gives null and the call throws.
		return (T)typeof(NovaSweeperBoard).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Board);
	}

	NovaSweeperBoard.Tile[,] Tiles { get { return Private<NovaSweeperBoard.Tile[,]>("tiles"); } }

	/// <summary>
	/// Indices 0 to 80 become (row, column) pairs; for example, 10 becomes (1, 1).
	/// </summary>
	IEnumerable<(int r, int c)> All() { return Enumerable.Range(0, 81).Select(i => (i / 9, i % 9)); }

	/// <summary>A Satellite game, its board slid in and waiting for the first click.</summary>
	void NewGame()
	{
		Start("NovaSweeper", "wait 9", "click Code Later", "wait 2", "click New Game OK", "wait 3");
		Assert.Equal(States.Playing, StateManager.instance.State);
	}

	void Tap(int r, int c, int button = 0)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(Board.WorldPositionOfTile(r, c));
		// Button 1 is the right button, which cycles a tile through flag, unsure and hidden.
		Run("mouse " + (int)p.x + " " + (int)p.y, "down " + button, "wait 0.1", "up " + button, "wait 0.1");
	}

	// The pointer leaves the board first, or the press would also click the tile under it.
	void Press(string button) { Run("mouse 1000 300", "click " + button); }

	string Row(int r) { return Board.transform.Find("Text").GetComponent<TextMesh>().text.Split('\n')[r]; }

	[Fact]
	public void FirstClickIsNeverANovaAndOpensTheBoard()
	{
		NewGame();
		Tap(0, 0);
		NovaSweeperBoard.Tile first = Tiles[0, 0];
		Assert.False(first.hasNova);
		Assert.True(first.revealed);
		Assert.Equal(first.adjacentNovas.ToString(), Row(0).Substring(0, 1));
		Assert.Equal(10, All().Count(t => Tiles[t.r, t.c].hasNova));
		Assert.Equal(10, Manager.Supernovas);
		Assert.Equal(States.Playing, StateManager.instance.State);
	}

	[Fact]
	public void AZeroFloodsToItsNumberedBorder()
	{
		NewGame();
		Tap(4, 4);
		var zero = All().First(t => !Tiles[t.r, t.c].revealed && Tiles[t.r, t.c].adjacentNovas == 0);
		var before = All().Where(t => Tiles[t.r, t.c].revealed).ToList();
		// The region: zeros joined to the clicked one, and every tile next to them.
		var region = new HashSet<(int, int)> { zero };
		var queue = new Queue<(int r, int c)>(region);
		while (queue.Count > 0)
		{
			var (r, c) = queue.Dequeue();
			// Numbered tiles join the region but do not spread it any further.
			if (Tiles[r, c].adjacentNovas != 0) continue;
			foreach (var n in All().Where(n => Math.Abs(n.r - r) <= 1 && Math.Abs(n.c - c) <= 1))
				if (region.Add(n)) queue.Enqueue(n);
		}
		Tap(zero.r, zero.c);
		// Tapping the zero must reveal exactly that region plus whatever was already open.
		Assert.Equal(region.Union(before).OrderBy(t => t), All().Where(t => Tiles[t.r, t.c].revealed).OrderBy(t => t));
		Assert.Contains(region, t => Tiles[t.Item1, t.Item2].adjacentNovas > 0);
	}

	[Fact]
	public void FlagUnsureAndTheRightClickCycleKeepTheCountsRight()
	{
		NewGame();
		Tap(4, 4);
		var hidden = All().Where(t => !Tiles[t.r, t.c].revealed).ToList();
		var (r, c) = hidden.First(t => !Tiles[t.r, t.c].hasNova);
		void Expect(char shown, int supernovas, int unsure)
		{
			Assert.Equal(shown, Row(r)[c]);
			Assert.Equal(supernovas, Manager.Supernovas);
			Assert.Equal(unsure, Private<int>("unsureCount"));
		}
		Tap(r, c, 1);
		// The right-click cycle goes flag (';', one fewer supernova), then unsure ('<', the count
		// restored and one unsure), then hidden (':').
		Expect(';', 9, 0);
		Tap(r, c, 1);
		Expect('<', 10, 1);
		Tap(r, c, 1);
		Expect(':', 10, 0);
		// Once a mode button is pressed, a left tap applies that mode instead of revealing.
		Press("Unsure Button");
		Tap(r, c);
		Expect('<', 10, 1);
		Press("Flag Button");
		Tap(r, c);
		Expect(';', 9, 0);
		Press("Unsure Button");
		Tap(r, c);
		Expect('<', 10, 1);
		// Tapping the unsure tile again reveals it and removes it from the unsure count.
		Tap(r, c);
		Assert.True(Tiles[r, c].revealed);
		Assert.Equal(0, Private<int>("unsureCount"));
		Assert.Equal(10, Manager.Supernovas);
	}

	[Fact]
	public void RevealingEverySafeTileWins()
	{
		NewGame();
		Tap(4, 4);
		foreach (var (r, c) in All().ToList())
			if (!Tiles[r, c].hasNova && !Tiles[r, c].revealed)
				Tap(r, c);
		Assert.Equal(States.Won, StateManager.instance.State);
		Run("wait 11");
		Assert.True(Manager.lastDidWin);
		Assert.Contains("End Game Dialog/Stats: Board Cleared!", Screen());
	}

	[Fact]
	public void RevealingANovaLosesAndScoresByTheShareRevealed()
	{
		NewGame();
		Tap(4, 4);
		var novas = All().Where(t => Tiles[t.r, t.c].hasNova).ToList();
		Tap(novas[0].r, novas[0].c, 1);
		// Revealed safe tiles and flagged novas count as cleared.
		float share = (All().Count(t => Tiles[t.r, t.c].revealed) + 1) / 81f;
		Tap(novas[1].r, novas[1].c);
		Assert.Equal(States.GameOver, StateManager.instance.State);
		Run("wait 3", "down 0", "wait 0.1", "up 0", "wait 2.5");
		Assert.False(Manager.lastDidWin);
		Assert.Equal(new Vector3(0, 0, -10), Camera.main.transform.position);
		// The score takes 600 per second off 50,000, clamps the result to between 100 and 50,000,
		// and scales it by the share. For example, 20 seconds at a share of 0.5 gives 38,000 × 0.5
		// = 19,000.
		Assert.Equal((int)(Mathf.Clamp(50000 - 600 * Manager.GameTime, 100, 50000) * share), Manager.lastScore);
		Assert.Contains("End Game Dialog/Stats: Cleared: " + (share * 100).ToString("N0") + "%", Screen());
		Assert.Contains("End Game Dialog/Final Score: Final Score: " + Manager.lastScore.ToString("N0"), Screen());
	}
}
