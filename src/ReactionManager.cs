/*
 * Drives the game flow from the title sequence through a course of levels to the win screen. Start
 * plays the intro and opens the new-game dialog, InitiateNewGame builds a board under the game
 * asteroid and loads level one of the chosen course, and LoadBoard fills the ball sack with one
 * piece per cell of an 8 by 8 level grid. LevelComplete grades each level against par, clears the
 * pieces and either loads the next level or starts Win, while RetryLevel reloads the current
 * level. The two coroutines share retryLock and levelCompleteLock so that a retry and a level
 * advance cannot both finish.
 */
using UnityEngine;
using System.Collections;

public class ReactionManager : MonoBehaviour
{
	/// <summary>
	/// Filled lazily by instance and cleared again in OnApplicationQuit.
	/// </summary>
	private static ReactionManager		s_Instance;
	private GameObject					currentBoard;
	public ReactionBall[]				ballPrefabs;//		should be 4 colors of ball
	public Transform					ballSack;
	public GameObject					fireworksGuns;//	toggle this after the last piece is placed
	public FlyInAndOut					sunFly;
	public GameObject					asteroidLightningEmitter;
	public Transform					asteroidLightningTarget;
	public Transform					gameAsteroid;
	public Transform					fullAsteroid;
	public BoardMover					boardPrefab;
	public Transform					boardDiscardHalfPrefab;
	private bool						gameUpToDispose = false;
	public AudioClip					titleMusic;
	public AudioClip					gameMusic;
	public GameObject					congratsObject;
	/// <summary>
	/// Count of cells in the loaded level that hold one of ballPrefabs; LoadBoard resets it and
	/// counts again.
	/// </summary>
	public int							ballCount = 0;
	private Transform					dropSack;
	public GUIText						totalShotsTextObject;
	private int							totalShots = 0;
	public GUIText						shotsTextObject;
	private int							shots = 0;
	public GUIText						parTextObject;
	private int							par = 0;
	public TextButton					retryLevelButton;
	public int							courseSelection = 0;
	public float						lastBrainBonus;
	public int							pars;
	public int							birdies;
	public int							eagles;
	public int							lastScore;//								the high score to set when finishing a game
	public ReactionLevelManager.Course	course;
	/// <summary>
	/// Retries of the current level; RetryLevel uses it to charge one shot per retry, and it is
	/// reset when a game starts or the level advances.
	/// </summary>
	private int							levelRetries = 0;
	public AudioCrumb					retryCrumb;
	public AudioCrumb					floatInCrumb;
	public AudioCrumb					floatAwayCrumb;
	public AudioCrumb					sunFlareCrumb;
	/// <summary>
	/// Raised while LevelComplete clears pieces and loads the next board, so a RetryLevel started
	/// in that span returns at once.
	/// </summary>
	private bool						retryLock;
	/// <summary>
	/// Raised for the whole of RetryLevel; LevelComplete checks it after every wait and quits when
	/// it is set.
	/// </summary>
	private bool						levelCompleteLock;
	private ReactionLevelManager.Level	level;
	/// <summary>
	/// Every level grid is read as boardSize by boardSize cells, spaced by spacing in the ball
	/// sack's local units.
	/// </summary>
	private int							boardSize = 8;
	private float						spacing = 0.44f;

	/// <summary>
	/// Looked up in the scene on first use; if none exists it logs and returns null, and the next
	/// access searches again.
	/// </summary>
	public static ReactionManager instance { get {
		if (s_Instance == null) {
			s_Instance = FindObjectOfType (typeof(ReactionManager)) as ReactionManager;
			if (s_Instance == null) {
				Debug.Log ("Error: There needs to be exactly one ReactionManager in the scene.");
			}
		}
		return s_Instance; } }

	public int				BallCount { get { return ballCount; } set { ballCount = value; } }

	/// <summary>
	/// Found by tag on first use and cached; InitiateNewGame also overwrites the cached value.
	/// </summary>
	public Transform		DropSack { get {
		if (!dropSack) {
			dropSack = GameObject.FindGameObjectWithTag("Drop Sack").transform;
		}
		return dropSack; } }

	/// <summary>
	/// These setters also rewrite their GUIText labels, so assign through the properties to keep
	/// the display in step; "N0" gives whole numbers with group separators, e.g. 1234 as "1,234".
	/// </summary>
	public int				TotalShots { get { return totalShots; } set { totalShots = value; totalShotsTextObject.text = "Total Shots: " + totalShots.ToString("N0"); } }

	public int				Shots { get { return shots; } set { shots = value; shotsTextObject.text = "Shots: " + shots.ToString("N0"); } }

	public int				Par { get { return par; } set { par = value; parTextObject.text = "Par: " + par.ToString("N0"); } }

	public float			Spacing { get { return spacing; } }


	/// <summary>
	/// Clears the cached instance so a later lookup searches the scene again.
	/// </summary>
	void	OnApplicationQuit ()
	{
		s_Instance = null;
	}

	/// <summary>
	/// Each step waits for the previous one: title music, then the splash, then the sun fly-in,
	/// then the code dialog, and only once the state leaves CodeBox does it switch to BetweenGames
	/// and offer a new game.
	/// </summary>
	IEnumerator	Start()
	{
		// Game Manager
		AudioManager.instance.PlayMusic (titleMusic, 0.0f, 0.4f);
		yield return new WaitForSeconds (1.0f);

		// GUI
		while (SplashManager.instance.performing) { yield return 0; }
		sunFly.SendMessage ("Fly", true);
		yield return new WaitForSeconds (0.2f);
		while (sunFly.m_IsFlying) { yield return 0; }
		GUIBase.instance.StartCodeDialog ();

		// Manager of States
		if (StateManager.instance.State == States.CodeBox) {
			yield return new WaitForSeconds (0.15f);
		}

		// Character Manager
		int hourOfDay = System.DateTime.Now.Hour;
		// Hours 1 to 4 get the late welcome, 5 to 11 morning, 12 to 16 afternoon, and the
		// remaining hours the evening welcome.
		if ((hourOfDay > 0) && (hourOfDay < 5)) {
			CharacterManager.instance.PlayRandomWelcomeLate ();
		} else if ((hourOfDay > 4) && (hourOfDay < 12)) {
			CharacterManager.instance.PlayRandomWelcomeMorning ();
		} else if ((hourOfDay > 11) && (hourOfDay < 17)) {
			CharacterManager.instance.PlayRandomWelcomeAfternoon ();
		} else {
			CharacterManager.instance.PlayRandomWelcomeEvening ();
		}
		while (StateManager.instance.State == States.CodeBox) { yield return 0; }
		yield return new WaitForSeconds (0.15f);
		StateManager.instance.State = States.BetweenGames;
		ReactionUIManager.instance.StartNewGameDialog (false);
		yield return 0;
	}

	/// <summary>
	/// Ends when delay seconds pass or any key or mouse button goes down in a frame, whichever
	/// comes first.
	/// </summary>
	IEnumerator			DelayIntervalOrClick (float delay)
	{
		float	elapsed = 0;
		while (elapsed < delay && !Input.anyKeyDown && !Input.GetMouseButtonDown(0) && !Input.GetMouseButtonDown(1) && !Input.GetMouseButtonDown(2)) {
			elapsed += Time.deltaTime;
			yield return 0;
		}
	}

	IEnumerator			DelayClickOrFinishedPlaying (Animation anim)
	{
		while (anim.isPlaying && !Input.anyKeyDown && !Input.GetMouseButtonDown(0) && !Input.GetMouseButtonDown(1) && !Input.GetMouseButtonDown(2)) {
			yield return 0;
		}
		// On an early click the remaining playback is sped up tenfold rather than cut, so the
		// animation still reaches its last frame.
		if (anim.isPlaying) {
			foreach (AnimationState state in anim) {
				state.speed *= 10;
			}
		}
		while (anim.isPlaying) {
			yield return 0;
		}
	}

	/// <summary>
	/// Scores the finished course, adds a brain bonus, keeps the lowest total shots as the personal
	/// best, then plays fireworks and the congratulations while the board floats away, before
	/// recording the high score and opening the end-game dialog.
	/// </summary>
	IEnumerator			Win ()
	{
		StateManager.instance.State = States.Won;
		lastScore = GetScore ();
		
		// E.g. a score of 150000 gives 1.0, a score of 30000 gives about 0.28; results are held
		// between 0.1 and 2.0.
		lastBrainBonus = Mathf.Clamp (Mathf.Pow (lastScore / 150000.0f, 0.8f), 0.1f, 2.0f);
		BrainManager.instance.BrainUsage += lastBrainBonus;

		// The default of 99999999 makes the first finished run of a course always stored, since
		// fewer total shots count as better.
		int previousPersonalBest = PlayerPrefs.GetInt (GameNameManager.instance.gameName + "PersonalBest" + course.name, 99999999);
		if (TotalShots < previousPersonalBest) {
			PlayerPrefs.SetInt (GameNameManager.instance.gameName + "PersonalBest" + course.name, TotalShots);
		}
		SendMessage ("PlayRandomWin");
		
		AudioManager.instance.PlayMusic (titleMusic, 0.25f, 0.4f);
		Invoke ("ToggleFireworksOn", Random.Range (1.0f, 1.5f));
		congratsObject.active = true;
		congratsObject.SendMessage ("Fly", true);
		yield return StartCoroutine ("FloatAwayBoard");
		yield return StartCoroutine ("DelayIntervalOrClick", 5.0f);
		congratsObject.SendMessage ("Fly", false);
		yield return new WaitForSeconds (0.5f);
		HighscoreManager.instance.AddScore (lastScore);
		congratsObject.active = false;
		StateManager.instance.State = States.BetweenGames;
		SendMessage ("StartEndGameDialog", true);

		// Finishing the first course stores course selection 1 in the player preferences.
		if (courseSelection == 0) {
			PlayerPrefs.SetInt (GameNameManager.instance.gameName + "CourseSelection", courseSelection + 1);
		}
	}

	void				ToggleFireworksOn ()
	{
		fireworksGuns.SendMessage ("Toggle", true);
	}

	/// <summary>
	/// Shows the asteroid lightning, instantiates the board and its discard half under the game
	/// asteroid, then after the music and float-in resets all counters and loads the first level
	/// before entering Playing.
	/// </summary>
	IEnumerator	InitiateNewGame()
	{
		fireworksGuns.SendMessage ("Toggle", false);
		asteroidLightningEmitter.SendMessage ("SetTarget", asteroidLightningTarget);
		asteroidLightningEmitter.BroadcastMessage ("Toggle", true);
		yield return new WaitForSeconds (0.6f);
		BoardMover tBoard = Instantiate (boardPrefab, gameAsteroid.position, gameAsteroid.rotation) as BoardMover;
		tBoard.transform.parent = gameAsteroid;
		tBoard.transform.localPosition = Vector3.zero;
		tBoard.transform.localScale = Vector3.one;
		currentBoard = tBoard.gameObject;
		Transform tDiscardHalf = Instantiate (boardDiscardHalfPrefab, gameAsteroid.position, gameAsteroid.rotation) as Transform;
		tDiscardHalf.transform.parent = gameAsteroid;
		tDiscardHalf.transform.localPosition = Vector3.zero;
		tDiscardHalf.transform.localScale = Vector3.one;

		// Both sacks are looked up again once the new board instances exist; a missing tag only
		// logs and leaves the earlier reference in place.
		GameObject	tSack = GameObject.FindWithTag ("Ball Sack");
		if (tSack) {
			ballSack = tSack.transform;
		} else {
			Debug.Log ("Error: Cannot find ball sack.");
		}
		tSack = GameObject.FindWithTag ("Drop Sack");
		if (tSack) {
			dropSack = tSack.transform;
		} else {
			Debug.Log ("Error: Cannot find drop sack.");
		}

		fullAsteroid.gameObject.active = false;
		asteroidLightningEmitter.BroadcastMessage ("Toggle", false);
		AudioManager.instance.PlayMusic (gameMusic, 7.0f);

		yield return new WaitForSeconds (3.5f);
		floatInCrumb.Play ();

		yield return new WaitForSeconds (2.0f);

		// Counters are reset through their properties so the labels show zero at once.
		LevelManager.instance.Level = 1;
		TotalShots = 0;
		Shots = 0;
		BallCount = 0;
		pars = 0;
		birdies = 0;
		eagles = 0;
		course = ReactionLevelManager.instance.GetCourse (courseSelection);
		LevelManager.instance.postfix = " / " + course.numberOfLevels;
		LoadBoard (courseSelection, LevelManager.instance.Level - 1);
		levelRetries = 0;
		fullAsteroid.gameObject.active = true;
		StateManager.instance.State = States.Playing;
	}

	/// <summary>
	/// E.g. coursePar 36, 90 total shots, 3 pars, 2 birdies, 1 eagle at difficulty 1: (108 - 90) *
	/// 1000 + 6000 + 6000 + 4000 = 34000; any result below 1 becomes 1.
	/// </summary>
	int				GetScore ()
	{
		return (int) Mathf.Max (1.0f, (((course.coursePar * 3 - TotalShots) * 1000
			+ pars * 2000
			+ birdies * 3000
			+ eagles * 4000
			) * course.difficulty));
	}

	IEnumerator		FloatAwayBoard ()
	{
		if (currentBoard) {
			// Stops any level advance or retry in progress so neither loads a board onto the one
			// being removed.
			StopCoroutine ("LevelComplete");
			StopCoroutine ("RetryLevel");
			yield return StartCoroutine ("DisposeGamePieces");
			floatAwayCrumb.Play ();
			// The added Rigidbody lets physics carry the board away before it is destroyed three
			// seconds later.
			currentBoard.AddComponent (typeof(Rigidbody));
			yield return new WaitForSeconds (3.0f);
			Destroy (currentBoard);
			currentBoard = null;
		}
	}

	IEnumerator		DisposeCurrentGame ()
	{
		yield return StartCoroutine ("FloatAwayBoard");
		CharacterManager.instance.PlayRandomNewGame ();
	}

	void			DoneNewGame ()
	{
		gameUpToDispose = true;
	}

	/// <summary>
	/// Plays a reaction matched to the shot count, tallies the result, clears the board and moves
	/// on; after every wait it quits if a retry has raised levelCompleteLock.
	/// </summary>
	IEnumerator		LevelComplete()
	{
		if (levelCompleteLock) {
			yield break;
		}
		ReactionUIManager.instance.CloseDialogsForEndGame ();
		// Setting Won early on the last level makes RetryLevelPressed ignore further retries, as
		// it only acts while Playing.
		if (LevelManager.instance.Level == ReactionLevelManager.instance.NumberOfLevelsInCourse (courseSelection)) {
			StateManager.instance.State = States.Won;
		}
		yield return new WaitForSeconds(0.33f);
		if (levelCompleteLock) {
			yield break;
		}
		
		// With par 4: 2 shots is an eagle, 3 a birdie, 4 a par, 5 a bad move and 6 or more a
		// horrible move; only the first three are counted.
		if (Shots < Par - 1) {
			CharacterManager.instance.PlayRandomExcellentMove ();
			while (CharacterManager.instance.State == CharacterManager.States.excellentMove) {
				if (levelCompleteLock) {
					yield break;
				}
				yield return 0;
			}
		} else if (Shots < Par) {
			CharacterManager.instance.PlayRandomGoodMove ();
			while (CharacterManager.instance.State == CharacterManager.States.goodMove) {
				if (levelCompleteLock) {
					yield break;
				}
				yield return 0;
			}
		} else if (Shots == Par) {
			CharacterManager.instance.PlayRandomIndifferentMove ();
			while (CharacterManager.instance.State == CharacterManager.States.indifferentMove) {
				if (levelCompleteLock) {
					yield break;
				}
				yield return 0;
			}
		} else if (Shots <= Par + 1) {
			CharacterManager.instance.PlayRandomBadMove ();
			while (CharacterManager.instance.State == CharacterManager.States.badMove) {
				if (levelCompleteLock) {
					yield break;
				}
				yield return 0;
			}
		} else {
			CharacterManager.instance.PlayRandomHorribleMove ();
			while (CharacterManager.instance.State == CharacterManager.States.horribleMove) {
				if (levelCompleteLock) {
					yield break;
				}
				yield return 0;
			}
		}

		if (levelCompleteLock) {
			yield break;
		}

		retryLock = true;
		
		if (Shots < Par - 1) {
			eagles++;
		} else if (Shots < Par) {
			birdies++;
		} else if (Shots == Par) {
			pars++;
		}
		
		yield return StartCoroutine ("DisposeGamePieces");
		// A second pass one frame later also reaches drop-sack children added during that frame.
		foreach (Transform child in DropSack) {
			child.gameObject.SendMessage ("Destroy");
		}
		yield return 0;
		foreach (Transform child in DropSack) {
			child.gameObject.SendMessage ("Destroy");
		}
		
		// The last level of the course leads to Win; otherwise the level number rises and the next
		// board loads with shots reset.
		if (LevelManager.instance.Level == ReactionLevelManager.instance.NumberOfLevelsInCourse (courseSelection)) {
			StartCoroutine ("Win");
		} else {
			LevelManager.instance.Level++;
			GUITextHighlight.Highlight (LevelManager.instance.levelTextObject, 1.5f);
			levelRetries = 0;
			Shots = 0;
			LoadBoard (courseSelection, LevelManager.instance.Level - 1);
		}
		retryLock = false;
	}

	IEnumerator		RetryLevel()
	{
		if (retryLock) {
			yield break;
		}
		// Stops a running LevelComplete, and makes one started meanwhile stop at its next lock
		// check, so a retry cannot also advance the level or count a par.
		StopCoroutine ("LevelComplete");
		levelCompleteLock = true;
		AudioSourcex.PlayCrumbAtTransform (retryCrumb, Camera.main.transform);
		DisposeGamePiecesNow ();
		yield return 0;
		DisposeGamePiecesNow ();
		yield return new WaitForSeconds(0.1f);
		DisposeGamePiecesNow ();
		// Shots from the failed attempt are removed and one shot per retry is kept: with 20 total,
		// 5 shots and no retries, total becomes 15, then 16, and Shots shows 1.
		TotalShots -= (Shots - levelRetries);
		levelRetries++;
		Shots = levelRetries;
		TotalShots += 1;
		GUITextHighlight.Highlight (totalShotsTextObject, 2.0f);
		LoadBoard (courseSelection, LevelManager.instance.Level - 1);
		levelCompleteLock = false;
	}

	void			RetryLevelPressed ()
	{
		if (StateManager.instance.State == States.Playing) {
			StartCoroutine ("RetryLevel");
		}
	}

	/// <summary>
	/// Sends Destroy to drop-sack pieces, shrinks every ball-sack piece over half a second, then
	/// destroys them.
	/// </summary>
	IEnumerator		DisposeGamePieces ()
	{
		float		elapsed = 0;
		float		delay = 0.5f;

		foreach (Transform child in DropSack) {
			child.gameObject.SendMessage ("Destroy");
		}

		while (elapsed < delay) {
			elapsed += Time.deltaTime;
			foreach (Transform child in ballSack) {
				// Scale is always lerped from one, whatever the piece's own scale was; at 0.25
				// seconds it is about 0.5.
				child.localScale = Vector3.Lerp (Vector3.one, new Vector3 (0.01f, 0.01f, 0.01f), elapsed / delay);
			}
			yield return 0;
		}
		foreach (Transform child in ballSack) {
			Destroy (child.gameObject);
		}
	}

	void			DisposeGamePiecesNow ()
	{
		foreach (Transform child in DropSack) {
			child.gameObject.SendMessage ("Destroy");
		}
		foreach (Transform child in ballSack) {
			Destroy (child.gameObject);
		}
	}

	/// <summary>
	/// Plays the flare sound, ramps the camera glow up to 1.75 and back over two 0.75 second
	/// phases; without a GlowEffect only the sound plays.
	/// </summary>
	IEnumerator		SunFlare ()
	{
		float		elapsed = 0;
		float		delay = 0.75f;

		sunFlareCrumb.Play ();

		GlowEffect	glow = Camera.main.GetComponent(typeof(GlowEffect)) as GlowEffect;
		if (!glow) {
			yield break;
		}

		float		original = glow.glowIntensity;

		while (elapsed < delay) {
			glow.glowIntensity = Mathfx.Berp (original, 1.75f, elapsed / delay);
			elapsed += Time.deltaTime;
			yield return 0;
		}
		elapsed = 0;
		while (elapsed < delay) {
			glow.glowIntensity = Mathf.Lerp (1.75f, original, elapsed / delay);
			elapsed += Time.deltaTime;
			yield return 0;
		}
		// The last lerp step ends short of t = 1, so the original intensity is restored exactly
		// here.
		glow.glowIntensity = original;
	}

	/// <summary>
	/// Compares against the prefab objects themselves, so only grid cells referencing one of
	/// ballPrefabs count as balls.
	/// </summary>
	bool				IsABall (GameObject go)
	{
		foreach (ReactionBall ball in ballPrefabs) {
			if (go == ball.gameObject) {
				return true;
			}
		}
		return false;
	}

	void				LoadBoard (int courseNumber, int levelNumber)
	{
		// For a missing level it only logs, leaving par, the ball count and the sack unchanged.
		level = ReactionLevelManager.instance.GetLevelOfCourse (courseNumber, levelNumber);
		if (level == null) {
			Debug.Log ("Cannot find level " + levelNumber + " in course number " + courseNumber);
			return;
		}
		Par = level.par;
		// Callers pass Level - 1, so this keeps LevelManager's level number one-based.
		LevelManager.instance.Level = levelNumber + 1;
		BallCount = 0;
		
		for (int i = 0; i < boardSize; i++) {
			for (int j = 0; j < boardSize; j++) {
				// Columns run right and rows run down: cell row 2, column 3 sits at (1.32, -0.88,
				// 0).
				Vector3	position = new Vector3 (j * spacing, i * -spacing, 0);
				if (IsABall(level.pieces[i, j])) {
					BallCount++;
				}

				GameObject tPiece = Instantiate (level.pieces[i, j], ballSack.TransformDirection (position), ballSack.rotation) as GameObject;
				tPiece.transform.parent = ballSack;
				tPiece.transform.localPosition = position;
			}
		}

		StartCoroutine ("BoardIntroAnimation");
	}

	/// <summary>
	/// Waits for any new-game reaction to end, then plays the level's intro animation and waits
	/// until it finishes.
	/// </summary>
	IEnumerator		BoardIntroAnimation ()
	{
		while (CharacterManager.instance.State == CharacterManager.States.newGame) { 
			yield return 0;
		}
		CharacterManager.instance.PlayNamedAnimationOfNamedType ("Level Intro", level.animationName);
		while (CharacterManager.instance.State == CharacterManager.States.custom) {
			yield return 0;
		}
	}
}
