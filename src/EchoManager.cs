/*
 * Runs a Unity memory game in which the player repeats note sequences blinked on a row of buttons.
 * Start loads the saved skill, plays the intro and welcome, and then lets Attract and
 * WaitForClickAtBeginning loop until a click opens the new-game dialog. PlayGame runs two halves
 * of random mini-games with a break between them, followed by a finale. Each mini-game builds an
 * EchoGame from a GameDescription and the current Skill, and PerformMiniGame alternates
 * PlayBackSequence with CheckSequence while Note, called for each press, advances currentNote and
 * sets inputResult. Coroutines are started by name so that StopAttract and InitiateNewGame can
 * stop them by name.
 */
using UnityEngine;
using System.Collections;

public class EchoManager : MonoBehaviour
{
	/// <summary>
	/// Outcome of one round of input: CheckSequence sets Incomplete, and Note moves it to Success
	/// once the whole sequence is matched or to Wrong on the first mismatch.
	/// </summary>
	public enum PlayerInputResult
	{
		Incomplete,
		Success,
		Wrong
	}
	
	[System.Serializable]
	public class GameDescription
	{
		public PolynomialEquation startingNotesFormula;
		public PolynomialEquation notesToAddFormula;
		public PolynomialEquation rateOfAdditionFormula;
		public PolynomialEquation mixEmsFormula;
		public PolynomialEquation reversalsFormula;
		public PolynomialEquation sequenceDelayFormula;
	}
	
	[System.Serializable]
	public class RoundTypeScoreWeights
	{
		public float normalRoundWeight = 1.0f;
		public float mixEmRoundWeight = 2.0f;
		public float reversalRoundWeight = 3.0f;
		public float baseScore = 100.0f;
	}
	
	[System.Serializable]
	public class EchoDebug
	{
		[System.Serializable]
		public class Skill
		{
			public bool on;
			public float skill;
		}
		public Skill skillOverride;
		
		[System.Serializable]
		public class GameType
		{
			public bool on;
			public int gameTypeToOverrideWith = 4;
		}
		public GameType gameTypeOverride;
	}

	/// <summary>
	/// Set in OnEnable, cleared in OnDisable, and looked up lazily by the instance getter if it is
	/// still null.
	/// </summary>
	private static EchoManager s_Instance;
	public int totalNumberOfMiniGames = 6;
	public FlyInAndOut wizFly;
	public GUIText congratulationsText;
	public EchoButton[] buttons;
	public GameObject newGameEffect, newGameEffectOverlay;
	public AudioCrumb newGameZap;
	public float lastBrainBonus = 0;
	private Vector3[] _savedPositions;
	public GameDescription gameType0, gameType1, gameType2, gameType3;
	/// <summary>
	/// Filled in Awake from gameType0 to gameType3 in that order, so it holds four entries and
	/// index n matches gameTypeToOverrideWith n.
	/// </summary>
	[HideInInspector] public GameDescription[] gameTypes;
	public GameDescription finaleGameplay;
	public RoundTypeScoreWeights roundTypeScoreWeights;
	public EchoGame game;
	[HideInInspector] private float skill = 0.0f;
	/// <summary>
	/// Counters reset at the start of a game; currentNote is the position in the sequence of the
	/// next note the player must press.
	/// </summary>
	private int	currentLeg,
				legsWon,
				notesTotal,
				mixEmsTotal,
				reversalsTotal,
				finaleMemorizedTotal,
				currentNote;
	private PlayerInputResult inputResult;
	private bool awaitingInput = false;
	public GUIText skillTextObject;
	public EchoDebug debug;
	
	/// <summary>
	/// Persisted to PlayerPrefs and used after each random mini-game to decide how far Skill moves.
	/// </summary>
	private int winningStreak, losingStreak;
	
	/// <summary>
	/// Singleton
	/// </summary>
	/// <value>
	/// The instance.
	/// </value>
	public static EchoManager instance
	{
		get
		{
			// Covers access before OnEnable has run or after OnDisable has cleared the field.
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(EchoManager)) as EchoManager;
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one EchoManager in the scene.");
			}

			return s_Instance;
		}
	}

	public Vector3[] savedPositions {
		get {
			return _savedPositions;
		}
		set {
			_savedPositions = value;
		}
	}

	public int NotesTotal
	{
		get
		{
			return notesTotal;
		}
	}
	
	public int MixEmsTotal
	{
		get
		{
			return mixEmsTotal;
		}
	}
	public int ReversalsTotal
	{
		get
		{
			return reversalsTotal;
		}
	}
	public bool AwaitingInput
	{
		get
		{
			return awaitingInput;
		}
	}
	
	public float Skill
	{
		get
		{
			// Only reads are overridden. The setter still writes the real field and refreshes the
			// label, and a compound update such as Skill += 1 reads the override value first.
			if (debug.skillOverride.on)
				return debug.skillOverride.skill;
			return skill;
		}
		set
		{
			skill = value;
			// N0 rounds to no decimals, so a skill of 12.6 shows as "Skill: 13%".
			skillTextObject.text = "Skill: " + skill.ToString("N0") + "%";
		}
	}

	// Use this for initialization
	void Awake()
	{
		gameTypes = new GameDescription[4];
		gameTypes[0] = gameType0;
		gameTypes[1] = gameType1;
		gameTypes[2] = gameType2;
		gameTypes[3] = gameType3;
		
		// Records each button's world position at load, in the same order as buttons.
		savedPositions = new Vector3[buttons.Length];
		for (int i = 0; i < buttons.Length; i++) {
			savedPositions[i] = buttons[i].transform.position;
		}
	}
	
	void PlayNoteEffect(int note)
	{
		buttons[note].Blink();
	}
	
	public void Note(int which)
	{
		// Compares the pressed button with the expected note at currentNote; the method does not
		// check awaitingInput itself.
		if (game.NoteCorrect(which, currentNote)) {
			if (game.CurrentRoundDescription == EchoGame.RoundType.Normal) {
				ScoreManager.instance.Score += (int)((roundTypeScoreWeights.baseScore * roundTypeScoreWeights.normalRoundWeight) * Skill);
			} else if (game.CurrentRoundDescription == EchoGame.RoundType.MixEm) {
				ScoreManager.instance.Score += (int)((roundTypeScoreWeights.baseScore * roundTypeScoreWeights.mixEmRoundWeight) * Skill);
			} else if (game.CurrentRoundDescription == EchoGame.RoundType.Reversal) {
				ScoreManager.instance.Score += (int)((roundTypeScoreWeights.baseScore * roundTypeScoreWeights.reversalRoundWeight) * Skill);
			}
			currentNote++;
			notesTotal++;
			// With a SequenceLength of 5, the fifth correct press raises currentNote to 5 and ends
			// the round as a success.
			if (currentNote >= game.SequenceLength) {
				inputResult = PlayerInputResult.Success;
			}
		} else {
			// One wrong press ends the round, and currentNote stays where the mistake happened.
			inputResult = PlayerInputResult.Wrong;
		}
	}
	
	public void InitSkillPreference()
	{
		// Keys are prefixed with the game name. A first run gets skill 10 and zero streaks, and
		// assigning through Skill also refreshes the label.
		Skill = PlayerPrefs.GetFloat(GameNameManager.instance.gameName + "Skill", 10.0f);
		winningStreak = PlayerPrefs.GetInt(GameNameManager.instance.gameName + "WinningStreak", 0);
		losingStreak = PlayerPrefs.GetInt(GameNameManager.instance.gameName + "LosingStreak", 0);
	}
	
	public void UpdateSkillPreference()
	{
		PlayerPrefs.SetFloat(GameNameManager.instance.gameName + "Skill", Skill);
		PlayerPrefs.SetInt(GameNameManager.instance.gameName + "WinningStreak", winningStreak);
		PlayerPrefs.SetInt(GameNameManager.instance.gameName + "LosingStreak", losingStreak);
	}
	
	IEnumerator Start()
	{
		StateManager.instance.State = States.BlockingAnimation;
		
		InitSkillPreference();
		// Attract blinks the buttons while the splash, fly-in and welcome below are still being
		// awaited.
		StartCoroutine("Attract");
		
		// Wait a moment
		wizFly.gameObject.SetActiveRecursively(false);
		yield return new WaitForSeconds(0.05f);

		// Start title music, then wait for the splash to finish
		AudioManager.instance.PlayTitleMusic(0.4f);
		while (SplashManager.instance.performing)
			yield return 0;
		
		wizFly.gameObject.SetActiveRecursively(true);
		wizFly.SendMessage("Fly", true);
		while (wizFly.m_IsFlying) {yield return 0;}
		
		// Get Code Box Input
		GUIBase.instance.StartCodeDialog();
		
		// Wait a bit
		if (StateManager.instance.State == States.CodeBox)
			yield return new WaitForSeconds(0.15f);
		
		// Hours 1–4 pick the late welcome, 5–11 morning and 12–16 afternoon, while hour 0 and
		// hours 17–23 fall through to evening.
		int hour = System.DateTime.Now.Hour;
		// Play welcome animation
		if (hour > 0 && hour < 5)
			CharacterManager.instance.PlayRandomWelcomeLate();
		else if (hour > 4 && hour < 12)
			CharacterManager.instance.PlayRandomWelcomeMorning();
		else if (hour > 11 && hour < 17)
			CharacterManager.instance.PlayRandomWelcomeAfternoon();
		else
			CharacterManager.instance.PlayRandomWelcomeEvening();

		// Wait for animation to finish
		while (StateManager.instance.State == States.CodeBox) {yield return 0;}
		
		StateManager.instance.State = States.BetweenGames;
		
		// The click wait starts before the welcome animation ends, so a click can open the
		// new-game dialog during the welcome.
		StartCoroutine("WaitForClickAtBeginning");
		while (CharacterManager.instance.State == CharacterManager.States.welcome) {yield return 0;}
	}
	
	IEnumerator WaitForClickAtBeginning()
	{
		yield return new WaitForSeconds (0.1f);
		
		while (true) {
			
			GUILayer guiLayer = (Camera.main.GetComponent(typeof(GUILayer)) as GUILayer);
			
			// Wait for a key or mouse button
			if (Input.anyKey || Input.GetMouseButton(0) || Input.GetMouseButton(2) || Input.GetMouseButton(3)) {
				// But not on a UI component
				if (guiLayer.HitTest(Input.mousePosition) == null) {
					// Stops both attract coroutines by name, including this one, then breaks out
					// of the loop.
					StopAttract();
					EchoUIManager.instance.CloseDialogsForEndGame();
					EchoUIManager.instance.StartNewGameDialog(false);
					break;
				}
			}
			
			yield return 0;
		}
	}
	
	public void StopAttract()
	{
		// StopCoroutine with a string only stops coroutines started with a string, which is why
		// every StartCoroutine call in this class passes a name.
		StopCoroutine("Attract");
		StopCoroutine("WaitForClickAtBeginning");
	}
	
	public void StartAttract()
	{
		// Stopping first keeps two Attract loops from running at once when StartAttract is called
		// again.
		StopCoroutine("Attract");
		StartCoroutine("Attract");
		StartCoroutine("WaitForClickAtBeginning");
	}
	
	IEnumerator Attract()
	{
		float intervalLength = 0.04f;
		
		yield return new WaitForSeconds(intervalLength);
		
		while (true) {
			
			// Pick a number between 20..40
			int count = Random.Range(20, 40);
			intervalLength = 0.11415525f;
			
			// Blink it out resolutely
			for (int i = 0; i < count; i++) {
				// i % 4 cycles through buttons 0 to 3, so this loop and the others here need at
				// least four buttons.
				buttons[i % 4].BlinkQuietly();
				yield return new WaitForSeconds(intervalLength);
			}
			
			if (Random.value < 0.5f) {
				count = Random.Range(15, 30);
				for (int i = 0; i < count; i++) {
					buttons[Random.Range(0, 4)].BlinkQuietly();
					// Occassionally do a slow note or two
					if (Random.value < 0.25f) {
						yield return new WaitForSeconds(intervalLength * 2.0f);
					} else {
						yield return new WaitForSeconds(intervalLength);
					}
				}
			}
			
			
			// Perform a few mix ems quietly
			count = Random.Range(1, 3);
			for (int i = 0; i < count; i++) {
				// Yielding on the nested coroutine waits for the whole quiet mix before the pause.
				yield return StartCoroutine("MixEmQuietly");
				yield return new WaitForSeconds(intervalLength * 4);
			}
			
			// Pick a number between 10..15
			count = Random.Range(10, 15);
			intervalLength = 0.11415525f;
			
			// Blink it backwards
			for (int i = count; i > 0; i--) {
				// Counts down to 1, so for a count of 12 the blinks go to buttons 0, 3, 2, 1 and
				// repeat.
				buttons[i % 4].BlinkQuietly();
				yield return new WaitForSeconds(intervalLength);
			}
			
			// Pick a number between 10..15
			count = Random.Range(10, 15);
			intervalLength = 0.11415525f;
			for (int i = 0; i < count; i++) {
				buttons[i % 4].BlinkQuietly();
				yield return new WaitForSeconds(intervalLength);
			}
			
			
			// Perform a few mix ems quietly
			count = Random.Range(1, 3);
			for (int i = 0; i < count; i++) {
				yield return StartCoroutine("MixEmQuietly");
				yield return new WaitForSeconds(intervalLength * 4);
			}
			
			// Quietly
			// Note sequence: 1 3, 1 3, 1 3, 1 3, 2 4, 2 4, 2 4, 2 4 (16 notes)
			if (Random.value < 0.5f) {
				count = Random.Range(16, 16);
				// Each pass blinks buttons 0 and 2 together, then 1 and 3 together. Passes 0 and 8
				// pause one interval after each pair, and every other pass pauses two.
				for (int i = 0; i < count; i++) {
					buttons[0].BlinkQuietly();
					buttons[2].BlinkQuietly();
					// Occassionally do a slow note or two
					if (i % 8 == 0) {
						yield return new WaitForSeconds(intervalLength);
					} else {
						yield return new WaitForSeconds(intervalLength * 2.0f);
					}
					
					buttons[1].BlinkQuietly();
					buttons[3].BlinkQuietly();
					// Occassionally do a slow note or two
					if (i % 8 == 0) {
						yield return new WaitForSeconds(intervalLength);
					} else {
						yield return new WaitForSeconds(intervalLength * 2.0f);
					}
				}
			}
		}
	}

	/// <summary>
	/// What to do when the code box has been closed.
	/// </summary>
	IEnumerator NewGameConfirmPressed()
	{
		// Stops any running game before the new-game animation plays.
		StopCoroutine("PlayGame");
		
		CharacterManager.instance.PlayRandomNewGame();
		
		while (CharacterManager.instance.State == CharacterManager.States.newGame) {yield return 0;}
	}
	
	/// <summary>
	/// What to do when the welcome is done playing and we want to start the game.
	/// </summary>
	IEnumerator InitiateNewGame()
	{
		// Every game coroutine is stopped by name and every counter reset, so a new game can begin
		// cleanly even while the old one is mid-round.
		StopCoroutine("MixEm");
		StopCoroutine("PlayBackSequence");
		StopCoroutine("CheckSequence");
		StopCoroutine("PerformMiniGame");
		StopCoroutine("PerformFinale");
		StopCoroutine("PerformRandomMiniGame");
		StopCoroutine("PerformBreak");
		StopCoroutine("PlayGame");
		StopAttract();
		// Stays null until PerformRandomMiniGame or PerformFinale builds the next round.
		game = null;
		currentLeg = 0;
		legsWon = 0;
		notesTotal = 0;
		mixEmsTotal = 0;
		reversalsTotal = 0;
		finaleMemorizedTotal = 0;
		currentNote = 0;
		awaitingInput = false;
		fireworksContainer.SendMessage("Toggle", false);
		
		FadeToDay();

		// Start music
		AudioManager.instance.PlayGameMusic(5.0f);
		
		// Flash
		newGameEffect.BroadcastMessage("Toggle", true);
		// Flash order: effect on for 0.75 s, overlay shown for 0.05 s, then the zap sound plays as
		// the effect turns off.
		yield return new WaitForSeconds(0.75f);
		newGameEffectOverlay.BroadcastMessage("SetVisible", true);
		yield return new WaitForSeconds(0.05f);
		newGameEffectOverlay.BroadcastMessage("SetVisible", false);
		newGameZap.Play();
		newGameEffect.BroadcastMessage("Toggle", false);
			
		yield return new WaitForSeconds(1.0f);
	}
	
	/// <summary>
	/// What to do when the new game is confirmed and play should begin.
	/// </summary>
	IEnumerator DoneNewGame()
	{
		// Started by name so that NewGameConfirmPressed and InitiateNewGame can stop it.
		StartCoroutine("PlayGame");
		
		yield return 0;
	}
	
	public float fadeOutToNightSpeed = 3f;
	public float fadeInToDaySpeed = 1f;
	
	void FadeToNight()
	{
		// SendMessage without options requires a receiver, so each night object needs a
		// FadeToNight method.
		foreach (GameObject thisGameObject in nightObjects)
			thisGameObject.SendMessage("FadeToNight", fadeOutToNightSpeed);
	}
	
	void FadeToDay()
	{
		foreach (GameObject thisGameObject in nightObjects)
			thisGameObject.SendMessage("FadeToDay", fadeInToDaySpeed);
	}
	
	// Main diddy boom boom style of gameplay
	IEnumerator MixEm()
	{
		// Chit chat
		CharacterManager.instance.PlayRandomHint();
		while (CharacterManager.instance.State == CharacterManager.States.hint) {yield return 0;}
		
		for (int i = 0; i < buttons.Length; i++) {
			// Each button runs its own MixEm coroutine. This method does not wait for them and
			// only gives them 0.1 s before refreshing the button strings.
			buttons[i].StartCoroutine("MixEm");
		}
		
		yield return new WaitForSeconds(0.1f);
		
		// Give the button strings a change to update
		for (int i = 0; i < buttons.Length; i++) {
			buttons[i].UpdateButtonString();
		}
		
		yield return new WaitForSeconds(0.5f);
	}
	
	// Main diddy boom boom style of gameplay, but a lot quieter
	IEnumerator MixEmQuietly()
	{
		// Same as MixEm but without the character hint, using the short attract interval for both
		// waits.
		for (int i = 0; i < buttons.Length; i++) {
			buttons[i].StartCoroutine("MixEm");
		}
		
		yield return new WaitForSeconds(0.11415525f);
		
		// Give the button strings a change to update
		for (int i = 0; i < buttons.Length; i++) {
			buttons[i].UpdateButtonString();
		}
		
		yield return new WaitForSeconds(0.11415525f);
	}
	
	public GameObject[] nightObjects;
	public GameObject fireworksContainer;


	void OnDisable()
	{
		// Remove singleton
		s_Instance = null;
	}
	
	void OnEnable()
	{
		// Singleton
		s_Instance = this;
	}
	
	IEnumerator DelayIntervalOrClick(float delay)
	{
		float timer = 0.0f;
		// Ends when the delay runs out or on the frame any key or mouse button 0–2 goes down; a
		// press still held from earlier does not end it.
		while (timer < delay && !Input.anyKeyDown && !Input.GetMouseButtonDown(0) && !Input.GetMouseButtonDown(1) && !Input.GetMouseButtonDown(2)) {
			timer += Time.deltaTime;
			yield return 0;
		}
	}
	
	IEnumerator PlayBackSequence()
	{
		foreach (int note in game.Sequence)
		{
			PlayNoteEffect(note);
			// The delay also follows the last note, so CheckSequence begins one sequenceDelay
			// after the final blink.
			yield return new WaitForSeconds(game.sequenceDelay);
		}
	}
	
	IEnumerator CheckSequence()
	{
		// AwaitingInput reads true only during this wait. Resetting currentNote makes Note compare
		// from the first note of the sequence.
		awaitingInput = true;
		inputResult = PlayerInputResult.Incomplete;
		currentNote = 0;
		// Polls once per frame with no timeout; only Note can end the wait.
		while (inputResult == PlayerInputResult.Incomplete) {yield return 0;}
		awaitingInput = false;
	}
	
	/// <summary>
	/// goodMoveDelay counts successes before taunts begin. With 2, it drops to 1 and then 0 after
	/// the first two successes, and the reaction to the third success is the first one that calls
	/// MadeGoodMove.
	/// </summary>
	IEnumerator PerformMiniGame(int goodMoveDelay)
	{
		bool result = true;
		bool firstRound = true;
		finaleMemorizedTotal = 0;
		do {
			// React to the previous round, except before the first one
			if (!firstRound) {
				switch (inputResult) {
				case PlayerInputResult.Success:
					// Play victory taunt animation
					goodMoveDelay--;
					if (goodMoveDelay < 0)
						CharacterManager.instance.MadeGoodMove();
					bool tauntPlayed = false;
					while (CharacterManager.instance.State == CharacterManager.States.goodMove) {
						tauntPlayed = true;
						yield return 0;
					}
					if (!tauntPlayed)
						yield return new WaitForSeconds(Mathf.Max(game.sequenceDelay * 2.0f, 0.3f));
					break;
				case PlayerInputResult.Wrong:
					break;
				}
			}
			
			// Play round
			firstRound = false;
			switch (game.CurrentRoundDescription) {
			case EchoGame.RoundType.Normal:
				break;
			case EchoGame.RoundType.MixEm:
				// Totals are counted when a round of that type starts, whether or not the player
				// then completes it.
				mixEmsTotal++;
				// Play fun sound effect
				yield return StartCoroutine("MixEm");
				break;
			case EchoGame.RoundType.Reversal:
				reversalsTotal++;
				// Play fun sound effect
				yield return StartCoroutine("PlayCustom", "Reverse");
				break;
			default:
				break;
			}
			yield return StartCoroutine("PlayBackSequence");
			yield return StartCoroutine("CheckSequence");
			
			switch (inputResult)
			{
			case PlayerInputResult.Success:
				finaleMemorizedTotal++;
				break;
			case PlayerInputResult.Wrong:
			case PlayerInputResult.Incomplete:
			default:
				// A failure or a false from game.NextRound ends the loop, and inputResult keeps
				// the last round's outcome for the caller to read.
				result = false;
				break;
			}
			
			// Get next note
		} while (result && game.NextRound());
	}
	
	IEnumerator PerformFinale()
	{
		// Setup new game with finale gameplay
		game = new EchoGame(finaleGameplay, Skill + 10.0f);
		
		// Show arrive message
		congratulationsText.gameObject.active = true;
		// The finale is built from finaleGameplay with level Skill + 10, the same offset the
		// random mini-games use.
		congratulationsText.text = "Final Round!\nMemorize as much as you can!";
		congratulationsText.gameObject.SendMessage ("Fly", true);
		yield return new WaitForSeconds(1.2f);
		
		// Highlight
		GUITextHighlight.Highlight(congratulationsText, 1.5f);
		yield return new WaitForSeconds(0.4f);
		
		yield return StartCoroutine("DelayIntervalOrClick", 3.0f);
		
		// Show arrive message
		congratulationsText.gameObject.SendMessage("Fly", false);
		// The finale waits for four successes before the good-move taunt starts.
		yield return StartCoroutine("PerformMiniGame", 4);
	}
	
	IEnumerator PerformRandomMiniGame()
	{
		// Random.Range with int bounds excludes the upper bound, so this picks index 0 to 3.
		int which = Random.Range(0, gameTypes.Length);
		// With the default skill of 10, every description is built at level 20.
		float level = Skill + 10.0f;
		if (debug.gameTypeOverride.on) {
			if (debug.gameTypeOverride.gameTypeToOverrideWith >= gameTypes.Length)
				this.game = new EchoGame(finaleGameplay, level);
			else
				this.game = new EchoGame(gameTypes[debug.gameTypeOverride.gameTypeToOverrideWith], level);
		} else {
			this.game = new EchoGame(gameTypes[which], level);
		}
		
		// Show arrive message
		congratulationsText.gameObject.active = true;
		// For example, 2 starting notes, 3 to add, 1 mix-em and 0 reversals produce "New Round!\n5
		// Notes, 1 Mix'Em".
		congratulationsText.text = "New Round!\n" + (game.notesToAdd + game.startingNotes).ToString("N0") + ((game.notesToAdd + game.startingNotes == 1) ? " Note" : " Notes") + ((game.mixEms <= 0) ? "" : ", " + game.mixEms.ToString("N0") + ((game.mixEms == 1) ? " Mix'Em" : " Mix'Ems")) + ((game.reversals <= 0) ? "" : ", " + game.reversals.ToString("N0") + ((game.reversals == 1) ? " Reversal" : " Reversals"));
		congratulationsText.gameObject.SendMessage ("Fly", true);
		yield return new WaitForSeconds(1.2f);

		// Highlight
		GUITextHighlight.Highlight(congratulationsText, 1.5f);
		yield return new WaitForSeconds(0.4f);
		
		yield return StartCoroutine("DelayIntervalOrClick", 3.0f);
		
		// Show arrive message
		congratulationsText.gameObject.SendMessage("Fly", false);
		yield return StartCoroutine("PerformMiniGame", 2);
		
		// Reads the outcome of the mini-game's last round, as left by PerformMiniGame.
		switch (inputResult) {
		case PlayerInputResult.Success:
			winningStreak++;
			losingStreak = 0;
			// The streak is already incremented here: a first win adds 1, a second adds 10 and a
			// third adds 15.
			Skill += winningStreak <= 1 ? winningStreak : winningStreak * 5.0f;
			UpdateSkillPreference();
			break;
		case PlayerInputResult.Wrong:
		default:
			winningStreak = 0;
			// The loss streak is subtracted before it grows, so the first loss costs 0, the second
			// 1 and the third 2, with the result never below 1.
			Skill -= losingStreak;
			if (Skill < 1.0f)
				Skill = 1.0f;
			losingStreak++;
			UpdateSkillPreference();
			break;
		}
		
		GUITextHighlight.Highlight(skillTextObject, 3.0f);
	}
	
	IEnumerator PerformBreak()
	{
		// Start break
		yield return StartCoroutine("PlayCustom", "Break");
		// The break lasts 5 seconds between the two animations.
		yield return new WaitForSeconds(5.0f);
		yield return StartCoroutine("PlayCustom", "End Break");
	}
	
	IEnumerator WaitUntilDoneCustom()
	{
		while (CharacterManager.instance.State == CharacterManager.States.custom) {
			yield return 0;
		}
	}
	
	/// <summary>
	/// Play custom.
	/// </summary>
	IEnumerator PlayCustom(string name)
	{
		// Plays a random animation from the named container and waits while the character state is
		// custom.
		CharacterManager.instance.PlayRandomAnimationUsingContainer(name);
		yield return StartCoroutine("WaitUntilDoneCustom");
	}
	
	void PlayCheer()
	{
		// Starting from the last index, this redraws until the index differs, but only when there
		// are at least two clips. With a single clip the initial -1 becomes 0.
		int which = lastCrowdCheer;
		while (which == lastCrowdCheer && crowdCheerClips.Length > 1)
			which = Random.Range(0, crowdCheerClips.Length);
		if (which == -1)
			which = 0;
		lastCrowdCheer = which;
		// Each crowd sound plays at the main camera at volume 0.33.
		AudioSourcex.PlayClipAtTransform(crowdCheerClips[which], Camera.main.transform, 0.33f);
	}
	private int lastCrowdCheer = -1;
	public UnityEngine.AudioClip[] crowdCheerClips;
	
	void PlayAww()
	{
		int which = lastCrowdAww;
		while (which == lastCrowdAww && crowdAwwClips.Length > 1)
			which = Random.Range(0, crowdAwwClips.Length);
		if (which == -1)
			which = 0;
		lastCrowdAww = which;
		AudioSourcex.PlayClipAtTransform(crowdAwwClips[which], Camera.main.transform, 0.33f);
	}
	private int lastCrowdAww = -1;
	public UnityEngine.AudioClip[] crowdAwwClips;
	
	// Play the game
	IEnumerator PlayGame()
	{
		// Zero out the score
		ScoreManager.instance.Score = 0;
		
		// Setup
		currentLeg = 1;
		legsWon = 0;
		notesTotal = 0;
		mixEmsTotal = 0;
		reversalsTotal = 0;
		StateManager.instance.State = States.Playing;
		
		// Play instruction first, if not already learned
		CharacterManager.instance.silliesOn = false;
		
		yield return new WaitForSeconds(0.1f);
		
		// The instruction animation plays only on the first game for this game name; later games
		// play Start.
		bool played = (PlayerPrefs.GetInt(GameNameManager.instance.gameName + "PlayedBefore", 0) == 1);
		if (!played) {
			yield return StartCoroutine("PlayCustom", "Instruction");
			PlayerPrefs.SetInt(GameNameManager.instance.gameName + "PlayedBefore", 1);
		} else
			yield return StartCoroutine("PlayCustom", "Start");

		// Play each leg
		bool firstLegOfHalf = true;
		// With 6 mini-games, this first half plays legs 1 to 3 and the second half plays legs 4
		// and 5, then the finale.
		while (currentLeg <= totalNumberOfMiniGames / 2) {
			
			if (!firstLegOfHalf) {
				// React to the previous leg
				switch (inputResult) {
				case PlayerInputResult.Success:
					legsWon++;
					PlayCheer();
					// This animation is not yielded, so it plays while the next mini-game's intro
					// starts.
					StartCoroutine("PlayCustom", "New Harder Clump");
					break;
				case PlayerInputResult.Wrong:
				default:
					PlayAww();
					StartCoroutine("PlayCustom", "Screw Up");
					break;
				}
			}
			firstLegOfHalf = false;
			
			yield return StartCoroutine("PerformRandomMiniGame");
			currentLeg++;
		}
		// The half's last leg has no next leg to react before it, so it is counted here.
		if (inputResult == PlayerInputResult.Success)
			legsWon++;
		// The break separates the two halves.
		yield return StartCoroutine("PerformBreak");
		
		firstLegOfHalf = true;
		while (currentLeg < totalNumberOfMiniGames) {
			
			if (!firstLegOfHalf) {
				// React to the previous leg
				switch (inputResult) {
				case PlayerInputResult.Success:
					legsWon++;
					PlayCheer();
					StartCoroutine("PlayCustom", "New Harder Clump");
					break;
				case PlayerInputResult.Wrong:
				default:
					PlayAww();
					StartCoroutine("PlayCustom", "Screw Up");
					break;
				}
			}
			firstLegOfHalf = false;
			yield return StartCoroutine("PerformRandomMiniGame");
			currentLeg++;
		}
		if (inputResult == PlayerInputResult.Success)
			legsWon++;
		
		yield return StartCoroutine("PlayCustom", "Finale");
		yield return StartCoroutine("PerformFinale");
		
		// Finished set!
		StateManager.instance.State = States.Won;
		EchoUIManager.instance.CloseDialogsForEndGame();
		UpdateSkillPreference();
		
		// Play end game taunt animation
		CharacterManager.instance.silliesOn = true;
		AudioManager.instance.PlayTitleMusic(0.1f);
		fireworksContainer.SendMessage("Toggle", true);
		
		FadeToNight();
		
		// The result is clamped to 0.1–0.15. A score of 3000 gives 0.06^0.8 ≈ 0.105, and any score
		// of 5000 or more hits the 0.15 cap.
		lastBrainBonus = Mathf.Clamp(Mathf.Pow((ScoreManager.instance.Score/50000.0f), 0.8f), 0.1f, 0.15f);
		BrainManager.instance.BrainUsage += lastBrainBonus;
		
		// More than three won legs always plays the good ending; otherwise there is still a 35%
		// chance of it before the legs-won count is checked.
		if (legsWon > 3 || Random.value < 0.35f) {
			yield return StartCoroutine("PlayCustom", "End Game - Good");
		} else if (legsWon == 3 || legsWon == 2) {
			yield return StartCoroutine("PlayCustom", "End Game - Indifferent");
		} else {
			yield return StartCoroutine("PlayCustom", "End Game - Bad");
		}

		congratulationsText.gameObject.active = true;
		// A count of 5 reads "Congratulations!\n5 notes memorized.", while 1 reads "1 note
		// memorized." with no congratulation.
		congratulationsText.text = ((finaleMemorizedTotal > 4) ? "Congratulations!\n" : "") + finaleMemorizedTotal.ToString("N0") + " note" + ((finaleMemorizedTotal == 1) ? "" : "s") + " memorized.";
		congratulationsText.gameObject.SendMessage("Fly", true);
		
		if (finaleMemorizedTotal > 4)
			PlayCheer();
		else
			PlayAww();
		
		yield return new WaitForSeconds(1.2f);
		
		GUITextHighlight.Highlight(congratulationsText, 1.5f);
		yield return new WaitForSeconds(0.4f);

		yield return StartCoroutine("DelayIntervalOrClick", 4.0f);
		
		congratulationsText.gameObject.SendMessage("Fly", false);
		yield return new WaitForSeconds(0.5f);

		
		congratulationsText.gameObject.active = false;
		
		// Store score highscore table if a new high score
		HighscoreManager.instance.AddScore();
		
		StateManager.instance.State = States.BetweenGames;
		// The state returns to BetweenGames before the end-game dialog opens.
		EchoUIManager.instance.StartEndGameDialog();
	}
}
