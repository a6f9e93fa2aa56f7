/*
 * Runs the game's flow in a Unity scene. The Start coroutine plays the intro (splash wait, sun
 * fly-in, code dialog, a greeting chosen by time of day) and then opens the new-game dialog.
 * Update watches the shared StateManager state and, on Won, runs Win, which floats the old board
 * away and shows the congrats screen. InitiateNewGame spawns a fresh board under the asteroid and
 * ends in Playing; gameUpToDispose, set by DoneNewGame and cleared by FloatAwayBoard, tells
 * whether a board exists to remove. Undo, redo and hint handlers call the board model and place
 * effects at the cells it returns.
 */
using UnityEngine;
using System;

public class SudokuManager : MonoBehaviour {
	/// <summary>
	/// Set directly in Awake; the instance getter falls back to a scene search only while it is
	/// still null.
	/// </summary>
	static SudokuManager s_Instance;
	
	public FlyInAndOut sunFly;
	public GameObject asteroidLightningEmitter;
	public Transform  asteroidLightningTarget;
	public Transform gameAsteroid;
	public Transform fullAsteroid;
	public BoardMover boardPrefab;
	public SudokuBoardDisplay board;
	public Transform boardDiscardHalfPrefab;
	public GameObject hintLightningEmitter;
	public GameObject hintEffect;
	public GameObject historyChangeEffect;
	/// <summary>
	/// FloatAwayBoard does nothing while this is false, so Win or DisposeCurrentGame before any
	/// board has been created skips the removal.
	/// </summary>
	bool gameUpToDispose = false;
	
	public static SudokuManager instance {
		get {
			if (s_Instance == null) {
				// If the search finds nothing, the error is logged and null is returned, so the
				// caller's next member access will throw.
				s_Instance = FindObjectOfType(typeof(SudokuManager)) as SudokuManager;
				if (s_Instance == null)
					Debug.Log ("Error: There needs to be exactly one SudokuManager in the scene.");
			}
			return s_Instance;
		}
	}
	
	public AudioClip titleMusic;
	public AudioClip gameMusic;
	
	public bool continueGame;
	
	public GameObject congratsObject;
	
	public GUIText brainUsageObject;
	
	public static float TimeToScore (float time, float difficultyMod) {
		// Shifts time by 10 and clamps it to at least 10, keeping 1000/time and the Pow finite.
		// Example: time 0 gives 10; Atan(10)/10^0.94*2000 ≈ 337.8, plus 0.07, minus 100 ≈ 237.9,
		// so 2,379,000 before the multipliers.
		time = 	Mathf.Max(time + 10, 10);
		// As time grows, Atan approaches pi/2 while the Pow term grows, so the score falls; the
		// floor of 100 applies before the difficultyMod*100 scaling.
		return Mathf.Max(10000f * ((Mathf.Atan(time) / Mathf.Pow(time, 0.94f) * 2000) - (time - 7000) * 0.00001f - 1000/time), 100) * difficultyMod * 100f;
	}
	
	void UpdateBrainUsage () {
		float oldBrainUsage = PlayerPrefs.GetFloat("BrainUsage", 0);
		
		// A stored 0 and a missing key both read as 0 and show "??"; other values are truncated to
		// an integer percent.
		if (oldBrainUsage == 0)
			brainUsageObject.text = "Brain Usage: ??";
		else
			brainUsageObject.text = "Brain Usage: " + ((int) PlayerPrefs.GetFloat("BrainUsage", 0)) + "%";
	}

	System.Collections.IEnumerator Start () {
		int hour;
		
		UpdateBrainUsage();
		AudioManager.instance.PlayTitleMusic(0);
		
		//wait for the surprise screen
		yield return new WaitForSeconds(1);
		// Polls once per frame until the splash sequence ends.
		while(SplashManager.instance.performing) {
			yield return 0;
		}
		
		//bring the sun in
		sunFly.SendMessage("Fly", true);
		yield return new WaitForSeconds(0.2f);
		while (sunFly.m_IsFlying) {
			yield return 0;
		}
		GUIBase.instance.StartCodeDialog();
		
		hour = System.DateTime.Now.Hour;
		// Hours 1-4 are late, 5-11 morning, 12-16 afternoon, and 17-23 plus hour 0 fall to
		// evening, because hour > 0 excludes midnight. The non-short-circuit & gives the same
		// result as && here.
		if (hour > 0 && hour < 5) { //late
			CharacterManager.instance.PlayRandomWelcomeLate();
		} else if (hour > 4 & hour < 12) { //morning
			CharacterManager.instance.PlayRandomWelcomeMorning();
		} else if (hour > 11 & hour < 17) { //afternoon
			CharacterManager.instance.PlayRandomWelcomeAfternoon();
		} else { //evening
			CharacterManager.instance.PlayRandomWelcomeEvening();
		}
		
		//wait for the character to finish talking
		while (StateManager.instance.State == States.CodeBox) {
			yield return 0;
		}
		
		//give a little delay to take in the screen
		yield return new WaitForSeconds(0.15f);
		
		//bring the board down
		StateManager.instance.State = States.BetweenGames;
		SudokuUIManager.instance.StartNewGameDialog(false);
		yield return 0;
	}
	
	
	void Update () {
		if (StateManager.instance.State == States.Won) {
			// The state changes before the coroutine starts, so the next frame's check does not
			// start Win a second time.
			StateManager.instance.State = States.BlockingAnimation;
			StartCoroutine("Win");
		}
	}
	
	//Used for the congrats screen to allow for the user to click off or for it to auto advance
	System.Collections.IEnumerator DelayIntervalOrClick (float delay) {
		float timer = 0;
		
		// Ends on timeout, or on any key or mouse button pressed during a frame; timer accumulates
		// real frame time.
		while (timer < delay && !Input.anyKeyDown && !Input.GetMouseButtonDown(0) && !Input.GetMouseButtonDown(1) && !Input.GetMouseButtonDown(2)) {
			timer += Time.deltaTime;
			yield return 0;
		}
	}
	
	/// <summary>
	/// Waits until the animation stops or input arrives, then plays whatever remains of every state
	/// at ten times speed and waits for it to finish.
	/// </summary>
	System.Collections.IEnumerator DelayClickOrFinishedPlaying (Animation anim) {
		while (anim.isPlaying && !Input.anyKeyDown && !Input.GetMouseButtonDown(0) && !Input.GetMouseButtonDown(1) && !Input.GetMouseButtonDown(2)) {
			yield return 0;
		}
		
		if (anim.isPlaying) {
			foreach (AnimationState state in anim) {
				state.speed = state.speed * 10f;
			}
		}
		
		while (anim.isPlaying) {
			yield return 0;
		}
	}
	
	
	System.Collections.IEnumerator Win () {
		// Marks that no saved game is available.
		PlayerPrefs.SetInt("SudokuSavedAvailable", 0);
		
		gameObject.SendMessage("PlayRandomWin");
		AudioManager.instance.PlayTitleMusic(0.25f);
		
		// Fireworks start after a random delay of 1 to 1.5 seconds, while the board floats away.
		Invoke("ToggleFireworksOn", UnityEngine.Random.Range(1f, 1.5f));
		
		congratsObject.active = true;
		congratsObject.SendMessage("Fly", true);
		
		// Takes about 3 seconds when a board exists and finishes at once otherwise.
		yield return StartCoroutine("FloatAwayBoard");
		yield return StartCoroutine("DelayIntervalOrClick", 5f);
		
		congratsObject.SendMessage("Fly", false);
		// Gives the fly-out half a second to play before the congrats object is deactivated.
		yield return new WaitForSeconds (0.5f);
		congratsObject.active = false;
		StateManager.instance.State = States.BetweenGames;

		gameObject.SendMessage("StartEndGameDialog", true);
	}
	
	void ToggleFireworksOn () {
		fireworksGuns.SendMessage("Toggle", true);
	}
	
	System.Collections.IEnumerator InitiateNewGame () {
		// Turns off fireworks left running from a previous win.
		fireworksGuns.SendMessage("Toggle", false);
		asteroidLightningEmitter.SendMessage("SetTarget", asteroidLightningTarget);
		asteroidLightningEmitter.BroadcastMessage("Toggle", true);
		yield return new WaitForSeconds(0.6f);
		// The local variable hides the board field; the last line of this block points the field
		// at the new board's display.
		BoardMover board = Instantiate(boardPrefab, gameAsteroid.position, gameAsteroid.rotation) as BoardMover;
		board.transform.parent = gameAsteroid;
		// Resetting local position and scale puts the board at the asteroid's origin with the
		// asteroid's own scale.
		board.transform.localPosition = Vector3.zero;
		board.transform.localScale = Vector3.one;
		this.board = board.board;
		
		Transform splitPiece = Instantiate(boardDiscardHalfPrefab, gameAsteroid.position, gameAsteroid.rotation) as Transform;
		splitPiece.transform.parent = gameAsteroid;
		splitPiece.transform.localPosition = Vector3.zero;
		splitPiece.transform.localScale = Vector3.one;
		
		// The full asteroid stays hidden for the 5.5 seconds of waits that follow; Playing is set
		// only after it is shown again.
		fullAsteroid.gameObject.active = false;
		asteroidLightningEmitter.BroadcastMessage("Toggle", false);
		AudioManager.instance.PlayGameMusic(7f);
		yield return new WaitForSeconds(3.5f);
		AudioSourcex.PlayCrumbAtTransform(floatInCrumb, Camera.main.transform);
		yield return new WaitForSeconds(2);
		fullAsteroid.gameObject.active = true;
		StateManager.instance.State = States.Playing;
	}
	
	System.Collections.IEnumerator FloatAwayBoard () {
		if (!gameUpToDispose) {
			yield break;
		}
		
		AudioSourcex.PlayCrumbAtTransform(floatAwayCrumb, Camera.main.transform);
		
		// Adding a Rigidbody hands the board's parent object to physics, with gravity on by
		// default, before it is destroyed 3 seconds later.
		SudokuBoardDisplay.instance.transform.parent.gameObject.AddComponent(typeof(Rigidbody));
		
		yield return new WaitForSeconds(3);
		Destroy(SudokuBoardDisplay.instance.transform.parent.gameObject);
		
		// Cleared only after the destroy, so a second call during those 3 seconds would run this
		// removal again.
		gameUpToDispose = false;
	}
	
	System.Collections.IEnumerator DisposeCurrentGame () {
		yield return StartCoroutine("FloatAwayBoard");
		CharacterManager.instance.PlayRandomNewGame();
	}
	
	void DoneNewGame () {
		gameUpToDispose = true;
	}
	
	void Awake () {
		//This needs to be at the start of Awake so SudokuBoardDisplay can be sure that its board has been created
		s_Instance = this;
	}
	
	void OnApplicationQuit () {
		Save();
	}
	
	public AudioCrumb undoCrumb;
	public AudioCrumb redoCrumb;
	public AudioCrumb hintCrumb;
	public AudioCrumb sunFlareCrumb;
	public AudioCrumb floatAwayCrumb;
	public AudioCrumb floatInCrumb;
	public GameObject fireworksGuns;
	
	void UndoButtonPressed () {
		AudioSourcex.PlayCrumbAtTransform(undoCrumb, Camera.main.transform);
		// DoUndo returns the changed cells as SudokuBoard.Point values; each gets an effect at its
		// world position. The other three history handlers below follow the same pattern.
		System.Collections.ArrayList changedCells = board.board.DoUndo();
		
		foreach (SudokuBoard.Point changedCell in changedCells) {
			Vector3 worldPos = SudokuBoardDisplay.instance.WorldPositionOfCell(changedCell.row, changedCell.col);
			Instantiate (historyChangeEffect, worldPos, Quaternion.identity);
		}
	}
	
	void UndoAllButtonPressed () {
		AudioSourcex.PlayCrumbAtTransform(undoCrumb, Camera.main.transform);
		System.Collections.ArrayList changedCells = board.board.DoUndoAll();
		
		foreach (SudokuBoard.Point changedCell in changedCells) {
			Vector3 worldPos = SudokuBoardDisplay.instance.WorldPositionOfCell(changedCell.row, changedCell.col);
			Instantiate (historyChangeEffect, worldPos, Quaternion.identity);
		}
	}
	
	void RedoButtonPressed () {
		AudioSourcex.PlayCrumbAtTransform(redoCrumb, Camera.main.transform);
		System.Collections.ArrayList changedCells = board.board.DoRedo();
		
		foreach (SudokuBoard.Point changedCell in changedCells) {
			Vector3 worldPos = SudokuBoardDisplay.instance.WorldPositionOfCell(changedCell.row, changedCell.col);
			Instantiate (historyChangeEffect, worldPos, Quaternion.identity);
		}
	}
	
	void RedoAllButtonPressed () {
		AudioSourcex.PlayCrumbAtTransform(redoCrumb, Camera.main.transform);
		System.Collections.ArrayList changedCells = board.board.DoRedoAll();
		
		foreach (SudokuBoard.Point changedCell in changedCells) {
			Vector3 worldPos = SudokuBoardDisplay.instance.WorldPositionOfCell(changedCell.row, changedCell.col);
			Instantiate (historyChangeEffect, worldPos, Quaternion.identity);
		}
	}
	
	void PerformHintEffect () {
		StartCoroutine("HintHandler");
	}
	
	System.Collections.IEnumerator HintHandler () {
		SudokuBoard.Point nextHintLocation = board.board.GetNextHintLocation();
		// A row of -1 means no hint cell, and the coroutine ends without any effect.
		if (nextHintLocation.row != -1) {
			Vector3 worldPos = SudokuBoardDisplay.instance.WorldPositionOfCell(nextHintLocation.row, nextHintLocation.col);
			// A temporary empty object serves as the lightning target and is destroyed 5 seconds
			// later.
			Transform hintLocation = (new GameObject("Hint Location")).transform;
			hintLocation.position = worldPos;

			hintLightningEmitter.SendMessage("SetTarget", hintLocation);
			hintLightningEmitter.BroadcastMessage("Toggle", true);
			AudioSourcex.PlayCrumbAtTransform(hintCrumb, Camera.main.transform);
			yield return new WaitForSeconds(0.3f);
			Instantiate (hintEffect, hintLocation.position, hintLocation.rotation);
			// The hint is applied after 0.3 seconds of lightning, together with the effect.
			board.board.PerformHintAtLocation(nextHintLocation);
			
			
			// Highlights the time display for 2 seconds.
			GUITextHighlight.Highlight(SudokuBoardDisplay.instance.timeObject, 2f);
			
			hintLightningEmitter.BroadcastMessage("Toggle", false);
			Destroy(hintLocation.gameObject, 5f);
		}
	}
	
	System.Collections.IEnumerator SunFlare () {
		float timer;
		GlowEffect glower;
		float oldIntensity;
		
		AudioSourcex.PlayCrumbAtTransform(sunFlareCrumb, Camera.main.transform);
		
		timer = 0;
		glower = Camera.main.GetComponent(typeof(GlowEffect)) as GlowEffect;
		// With no GlowEffect on the main camera, only the sound plays.
		if (!glower) {
			yield break;
		}
		oldIntensity = glower.glowIntensity;
		while (timer < 0.75f) {
			// Eases up to 1.75 over 0.75 seconds with Berp, then the next loop falls back linearly
			// over the same time.
			glower.glowIntensity = Mathfx.Berp(oldIntensity, 1.75f, timer / 0.75f);
			timer += Time.deltaTime;
			yield return 0;
		}
		
		timer = 0;
		while (timer < 0.75f) {
			glower.glowIntensity = Mathf.Lerp(1.75f, oldIntensity, timer / 0.75f);
			timer += Time.deltaTime;
			yield return 0;
		}
		
		// The last loop step stops short of t = 1, so the old intensity is restored exactly here.
		glower.glowIntensity = oldIntensity;
	}
	
	void Save () {
		// Saving only happens when a board display exists.
		if (SudokuBoardDisplay.instance != null) {
			SudokuBoardDisplay.instance.Save();
		}
	}
}
