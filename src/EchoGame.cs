/*
 * Plans and tracks one game. The constructor evaluates the description's formulas at level plus
 * jitter, lays out a type for every round and seeds the note sequence. Callers then step through
 * with NextRound and check each played note with NoteCorrect. Normal rounds grow the sequence in
 * batches of rateOfAddition up to startingNotes + notesToAdd, Reversal rounds reverse it in place,
 * and MixEm rounds leave it unchanged. Notes are integers 0 to 3.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EchoGame
{
	public enum RoundType {
		Normal,
		MixEm,
		Reversal
	}
	int totalRounds;
	int currentRound;
	ArrayList roundDescriptions = new ArrayList();
	
	public EchoGame(EchoManager.GameDescription description, float level, Range randomness)
	{
        // Each input is level plus randomness.random, floored at 1, 0 or 0.01, and the int casts
        // truncate the results.
        startingNotes = (int)description.startingNotesFormula.Evaluate(Mathf.Max(level + randomness.random, 1.0f));
        notesToAdd = (int)description.notesToAddFormula.Evaluate(Mathf.Max(level + randomness.random, 0.0f));
        rateOfAddition = (int)description.rateOfAdditionFormula.Evaluate(Mathf.Max(level + randomness.random, 1.0f));
        mixEms = (int)description.mixEmsFormula.Evaluate(Mathf.Max(level + randomness.random, 0.0f));
        reversals = (int)description.reversalsFormula.Evaluate(Mathf.Max(level + randomness.random, 0.0f));
        sequenceDelay = description.sequenceDelayFormula.Evaluate(Mathf.Max(level + randomness.random, 0.01f));
        
		// There is one round for the starting notes, one per full batch, one for any remainder,
		// plus the specials; for example, notesToAdd 5 with rateOfAddition 2 gives 1 + 2 + 1 = 4
		// normal rounds.
		totalRounds = notesToAdd / rateOfAddition + 1 + (notesToAdd % rateOfAddition == 0 ? 0 : 1) + mixEms + reversals;	
		// When special rounds would not fit between the first and the last round, all rounds are
		// dealt out in order and the types are picked at random while both kinds remain.
		if ((mixEms + reversals) > totalRounds - 2) {
			int remainingMixEms = mixEms;
			int remainingReversals = reversals;
			for (int i=0; i<totalRounds; i++) {
				RoundType roundType = RoundType.Normal;
				if (remainingMixEms > 0 && remainingReversals > 0) {
					if (Random.value < 0.5f) {
						roundType = RoundType.MixEm;
					} else {
						roundType = RoundType.Reversal;
					}
				} else if (remainingMixEms > 0) {
					roundType = RoundType.MixEm;
				} else if (remainingReversals > 0) {
					roundType = RoundType.Reversal;
				}
				switch (roundType) {
					case RoundType.Normal:
						break;
					case RoundType.MixEm:
						remainingMixEms--;
						break;
					case RoundType.Reversal:
						remainingReversals--;
						break;
				}
				roundDescriptions.Add(roundType);
			}
		} else {
			ArrayList mixEmRounds = new ArrayList();
			ArrayList reversalRounds = new ArrayList();	
			for (int i=0; i<mixEms; i++)
			{
				int attempts = 0;
				int roundNumber = 0;
				do {
					// Random.Range excludes its upper bound, so specials land in rounds 1 to
					// totalRounds - 2 and the first and last rounds stay Normal. After 100000
					// tries the last draw is kept as it is.
					roundNumber = Random.Range(1,totalRounds-1);
					attempts++;
				} while (mixEmRounds.Contains(roundNumber) && attempts < 100000);
				mixEmRounds.Add(roundNumber);
			}
			for (int i=0; i<reversals; i++)
			{
				int attempts = 0;
				int roundNumber = 0;
				do {
					roundNumber = Random.Range(1,totalRounds-1);
					attempts++;
				} while ((reversalRounds.Contains(roundNumber) || mixEmRounds.Contains(roundNumber)) && attempts < 100000);
				reversalRounds.Add(roundNumber);
			}
			for (int i=0; i<totalRounds; i++)
			{
				if (mixEmRounds.Contains(i)) {
					roundDescriptions.Add(RoundType.MixEm);
				} else if (reversalRounds.Contains(i)) {
					roundDescriptions.Add(RoundType.Reversal);
				} else {
					roundDescriptions.Add(RoundType.Normal);	
				}	
			}
		}
		for (int i=0; i<startingNotes; i++) {
			AddNoteToSequence();
		}
	}
	
	public EchoGame(EchoManager.GameDescription description, float level) : this(description, level, new Range(0.0f, 0.0f))
	{
	}
	
	public int startingNotes;
	public int notesToAdd;
	public int rateOfAddition;
	public int mixEms;
	public int reversals;
	public float sequenceDelay;
	
	
	ArrayList sequence = new ArrayList();
	
	public int TotalRounds {
		get {
			return this.totalRounds;
		}
	}
	
	public int CurrentRound {
		get {
			return this.currentRound;
		}
	}
	
	/// <summary>
	/// Round 0 is current right after construction, so its type can be read before any NextRound
	/// call.
	/// </summary>
	public RoundType CurrentRoundDescription {
		get {
			return (RoundType)this.roundDescriptions[this.currentRound];
		}
	}
	
	public ArrayList Sequence {
		get {
			return this.sequence;
		}
	}
	
	public int SequenceLength {
		get {
			return this.sequence.Count;
		}
	}
	
	public void AddNoteToSequence()
	{
		// With exactly one note, the second is redrawn until it differs from the first.
		if (this.sequence.Count == 1) {
			int randNew = Random.Range(0, 4);
			while (randNew == (int)this.sequence[0]) {
				randNew = Random.Range(0, 4);
			}
			this.sequence.Add(randNew);
		} else {
			this.sequence.Add(Random.Range(0, 4));
		}
	}
	
	public bool NextRound()
	{
		// Incrementing first means round 0, already seeded by the constructor, is never handled
		// here; false marks the end of the game.
		currentRound++;
		if (currentRound >= TotalRounds) {
			return false;
		}
		switch (CurrentRoundDescription) {
			case RoundType.Normal:
				// The last batch adds only what is left of notesToAdd.
				for (int i=0; i<rateOfAddition && sequence.Count < startingNotes + notesToAdd; i++) {
					AddNoteToSequence();
				}
				break;
			case RoundType.MixEm:
				break;
			case RoundType.Reversal:
				this.sequence.Reverse();
				break;
		}
		return true;
	}
	
	public bool NoteCorrect(int note, int songPosition) {
		// Positions outside the sequence count as wrong rather than throwing.
		if (songPosition < 0 || songPosition >= sequence.Count) {
			return false;
		}
		
		return (note == (int)this.sequence[songPosition]);
	}
}
