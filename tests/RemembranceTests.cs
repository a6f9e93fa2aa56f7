/*
 * Plays Remembrance, a pairs-matching card game, through scripted clicks, keys and waits, and
 * reads its state from RemembranceManager.instance and the cards under its cardSack. Deal goes
 * through the opening dialogs to a dealt board; Click finds a card's current position among the
 * sack's children and clicks that numbered clone; Twin finds the other card with the same number.
 * The tests cover the size and pairing of a deal, a match, a mismatch, the locking of cards while
 * a pair shows, and the score for a win at each difficulty.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RemembranceTests : Play
{
	static RemembranceManager Manager { get { return RemembranceManager.instance; } }

	static RemembranceCard[] Cards()
	{
		// Read again on each call, because matched cards leave the sack and the positions of the
		// rest change.
		return Manager.cardSack.Cast<Transform>().Select(t => t.GetComponent(typeof(RemembranceCard)) as RemembranceCard).ToArray();
	}

	/// <summary>
	/// The card shows its face when this is its faceTexture's name and is face down when it is
	/// "Card Back".
	/// </summary>
	static string Shown(RemembranceCard card) { return card.renderer.material.mainTexture.name; }

	// Through the first new-game dialog to a dealt board in play.
	RemembranceCard[] Deal(RemembranceManager.Difficulty difficulty)
	{
		Start("Remembrance", "wait 9", "click Code Later", "wait 1", "key space", "wait 1");
		// Normal needs no click, since the 16-card theory case deals without toggling the
		// difficulty.
		if (difficulty == RemembranceManager.Difficulty.Hard) Run("click Switch Difficulty");
		Run("click New Game OK", "wait 7");
		Assert.Equal(States.Playing, StateManager.instance.State);
		return Cards();
	}

	/// <summary>
	/// The clone's number is its 1-based position in the current sack order, so a card's number
	/// shifts after earlier cards leave.
	/// </summary>
	void Click(RemembranceCard card) { Run("click Card(Clone) " + (Array.IndexOf(Cards(), card) + 1)); }

	static RemembranceCard Twin(RemembranceCard[] cards, RemembranceCard card)
	{
		return cards.First(c => c != card && c.cardNumber == card.cardNumber);
	}

	[Theory]
	[InlineData(RemembranceManager.Difficulty.Normal, 16)]
	[InlineData(RemembranceManager.Difficulty.Hard, 36)]
	public void ADealHoldsEveryDealtNumberExactlyTwice(RemembranceManager.Difficulty difficulty, int size)
	{
		RemembranceCard[] cards = Deal(difficulty);
		Assert.Equal(size, cards.Length);
		Assert.Equal(size, Manager.cardsLeft);
		Assert.All(cards.GroupBy(c => c.cardNumber), g => Assert.Equal(2, g.Count()));
		Assert.All(cards, c => Assert.Equal("Card Back", Shown(c)));
	}

	[Fact]
	public void AMatchedPairLeavesAndCountsDownCardsLeft()
	{
		RemembranceCard[] cards = Deal(RemembranceManager.Difficulty.Normal);
		RemembranceCard a = cards[0], b = Twin(cards, a);
		Click(a);
		Click(b);
		Run("wait 0.5");
		// A matched pair takes two from the 16 cards left, giving 14.
		Assert.Equal(14, Manager.cardsLeft);
		Assert.Equal(0, Manager.Mismatches);
		Assert.True(a.locked && b.locked);
		Assert.Equal(a.faceTexture.name, Shown(a));
		Run("wait 6");
		// A destroyed Unity object compares equal to null, so both cards are removed from the
		// scene after the wait.
		Assert.True(a == null && b == null);
		Assert.Equal(14, Cards().Length);
	}

	[Fact]
	public void AMismatchTurnsBothBackAndCounts()
	{
		RemembranceCard[] cards = Deal(RemembranceManager.Difficulty.Normal);
		RemembranceCard a = cards[0], b = cards.First(c => c.cardNumber != a.cardNumber);
		RemembranceCard c = cards.First(x => x != a && x != b);
		Click(a);
		Click(b);
		Assert.Equal(b.faceTexture.name, Shown(b));
		// While the mismatch shows, every card is locked.
		Click(c);
		Assert.Equal("Card Back", Shown(c));
		Run("wait 1");
		Assert.Equal(1, Manager.Mismatches);
		Assert.Contains("Mismatches: 1", Screen());
		// A mismatch leaves the count at the full 16 cards.
		Assert.Equal(16, Manager.cardsLeft);
		Assert.Equal("Card Back", Shown(a));
		Assert.Equal("Card Back", Shown(b));
		// Once both cards are face down again, a can be flipped, so the lock has lifted.
		Click(a);
		Assert.Equal(a.faceTexture.name, Shown(a));
	}

	[Fact]
	public void AThirdCardClickedWhileAMatchIsHeldIsRefused()
	{
		RemembranceCard[] cards = Deal(RemembranceManager.Difficulty.Normal);
		RemembranceCard a = cards[0], c = cards.First(x => x.cardNumber != a.cardNumber);
		Click(a);
		Click(Twin(cards, a));
		Click(c);
		// The third card stays face down, so clicks are refused while a matched pair is held.
		Assert.Equal("Card Back", Shown(c));
	}

	[Theory]
	[InlineData(RemembranceManager.Difficulty.Normal, 700)]
	[InlineData(RemembranceManager.Difficulty.Hard, 95)]
	public void TheLastPairWinsAndScoresByTimeForTheDifficulty(RemembranceManager.Difficulty difficulty, int lossPerSecond)
	{
		RemembranceCard[] cards = Deal(difficulty);
		// Keeps only the first card of each number, one per pair: 8 pairs on Normal, 18 on Hard.
		foreach (RemembranceCard card in cards.Where(c => cards.First(x => x.cardNumber == c.cardNumber) == c))
		{
			Click(card);
			Click(Twin(cards, card));
			// A match holds both slots for a moment, and a flip then is not taken.
			Run("wait 0.2");
		}
		Run("wait 0.5");
		Assert.Equal(States.Won, StateManager.instance.State);
		// With GameTime at 20 seconds, Normal gives 50000 - 700 * 20 = 36000 and Hard gives 50000
		// - 95 * 20 = 48100.
		int score = (int)(50000 - lossPerSecond * Manager.GameTime);
		Assert.Equal(score, Manager.lastScore);
		Run("wait 6");
		Assert.Equal(States.EndGameDialog, StateManager.instance.State);
		// "N0" formats with the current culture's group separator and no decimals, so 36000
		// appears as "36,000" where the separator is a comma.
		Assert.Contains("Final Score: " + score.ToString("N0"), Screen());
		Assert.Equal(score, PlayerPrefs.GetInt("RemembranceBestScore"));
	}
}
