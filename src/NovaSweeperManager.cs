/*
 * Runs the game's top-level flow as a scene singleton: Start plays the intro (title music, splash
 * wait, flying moon, code dialog, time-of-day greeting) and then opens the new-game dialog. Win
 * and Lose score the finished board, clear it and request the end-game dialog. The StateManager
 * state is the shared switch, because Update advances GameTime only while Playing, so setting Won
 * or GameOver freezes the time the scores use. Several steps reach other components by
 * SendMessage, and the HUD counters repaint their GUIText on every set.
 */
using UnityEngine;
using System.Collections;

public class NovaSweeperManager : MonoBehaviour
{
	private static NovaSweeperManager s_Instance;
	
	/// <summary>
	/// Finds the scene's instance on first use when OnEnable has not already set it; if none exists
	/// it logs and returns null.
	/// </summary>
	public static NovaSweeperManager instance
	{
		get
		{
			if (s_Instance == null) 
			{
				s_Instance = FindObjectOfType(typeof(NovaSweeperManager)) as NovaSweeperManager;
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one NovaSweeperManager in the scene.");
			}
			return s_Instance;
		}
	}
	
	public GUIText SupernovasTextObject;
	int supernovas;
	public int Supernovas
	{
		get
		{
			return supernovas;
		}
		set
		{
			supernovas = value;
			SupernovasTextObject.text = "Supernovas: " + supernovas.ToString("N0");
			// Zero is written without a highlight, so the reset to zero in Start updates the text
			// without flashing it, while any other value flashes it for 1.5 seconds.
			if(value != 0)
			{
				GUITextHighlight.Highlight( SupernovasTextObject, 1.5f );
			}
		}
	}
	
	public GUIText GameTimeTextObject;
	float gameTime;
	public float GameTime
	{
		get
		{
			return gameTime;
		}
		set
		{
			gameTime = value;
			GameTimeTextObject.text = "Time: " + Timex.FormatTime(gameTime);
		}
	}
	
	public GUIText TotalClicksTextObject;
	int totalClicks;
	public int TotalClicks
	{
		get
		{
			return totalClicks;
		}
		set
		{
			totalClicks = value;
			// An unassigned text object is tolerated; the count is still stored.
			if(TotalClicksTextObject)
			{	
				TotalClicksTextObject.text = "Total Clicks: " + totalClicks.ToString("N0");
			}
		}
	}
	
	public FlyInAndOut lunaFly;
	public FlyInAndOut moonRise;
	public PlanetRotation moonGlobe;
	public AudioClip falloutSound;
	public Range moonSpinInDuration = new Range(6, 8);
	public float moonSpinInMagnitude = 100;
	
	public AudioCrumb winSound;
	
	/// <summary>
	/// The numeric values are explicit and not in listed order: Satellite, the smallest board by
	/// GetDifficultyText, is 0.
	/// </summary>
	public enum Difficulty
	{
		Moon = 1,
		Lunatic = 2,
		Satellite = 0
	};
	
	/// <summary>
	/// Read by Win and Lose to choose the scoring formula.
	/// </summary>
	[HideInInspector] public NovaSweeperManager.Difficulty difficulty;
	
	/// <summary>
	/// Results of the last finished game, written by Win or Lose before the end-game dialog is
	/// requested.
	/// </summary>
	[HideInInspector] public int lastScore;
	[HideInInspector] public float lastBrainBonus;
	[HideInInspector] public bool lastDidWin;
	[HideInInspector] public float lastPercentageCleared;
	
	public GameObject magicSparklePrefab;
	
	[HideInInspector] public NovaSweeperBoard board;
	
	bool flagCursorOn = false;
	bool unsureCursorOn = false;
	
	public GUITextureFader flagCursor;
	public GUITextureFader unsureCursor;
	
	public bool FlagCursorOn
	{
		get
		{
			return flagCursorOn;
		}
	}
	
	public bool UnsureCursorOn
	{
		get
		{
			return unsureCursorOn;
		}
	}
	
	public GameObject fireworksGuns;
	public GameObject congratsObject;
	
	public string GetDifficultyText( Difficulty diff )
	{
		switch(diff)
		{
			case Difficulty.Satellite:
				return "Satellite (9x9 and 10 supernovas)";
			case Difficulty.Moon:
				return "Moon (14x14 and 30 supernovas)";
			case Difficulty.Lunatic:
			// Lunatic shares the default branch, so any value outside the three members also
			// yields the Lunatic text.
			default:
				return "Lunatic (20x20 and 85 supernovas)";
		}
	}
	
	/// <summary>
	/// Finishes after delay seconds of frame time or on the first frame a key or mouse button goes
	/// down, whichever comes first; a press on the frame it starts ends it at once.
	/// </summary>
	IEnumerator DelayIntervalOrClick(float delay) 
	{
		float timePassed = 0;
		while (timePassed < delay && !Input.anyKeyDown && !Input.GetMouseButtonDown(0) && !Input.GetMouseButtonDown(1) && !Input.GetMouseButtonDown(2) )
		{
			timePassed += Time.deltaTime;
			yield return 0;
		}
	}
	
	IEnumerator DelayClick() 
	{
		// Like DelayIntervalOrClick with no time limit: waits until a key or mouse button goes
		// down.
		while ( !Input.anyKeyDown && !Input.GetMouseButtonDown(0) && !Input.GetMouseButtonDown(1) && !Input.GetMouseButtonDown(2) )
		{
			yield return 0;
		}
	}
	
	IEnumerator Start()
	{
		GameTime = 0;
		// Counters are reset through their properties so the HUD text is written before anything
		// shows.
		Supernovas = 0;
		TotalClicks = 0;
		
		AudioManager.instance.PlayTitleMusic();
		
		yield return new WaitForSeconds(1);
	
		// After a fixed one-second pause, waits frame by frame until the splash stops performing.
		while( SplashManager.instance.performing )
		{
			yield return 0;
		}
		
		lunaFly.SendMessage("Fly", true);
		
		yield return StartCoroutine("DelayIntervalOrClick", 1f);
		
		// Started without yielding, so the moon spin runs alongside the rest of the intro.
		StartCoroutine("MoonSpin");
		
		yield return new WaitForSeconds(0.1f);
		
		GUIBase.instance.StartCodeDialog();
		// The short pause only happens when StartCodeDialog actually entered the CodeBox state.
		if (StateManager.instance.State == States.CodeBox)
		{
			yield return new WaitForSeconds(0.15f);
		}
			
		int curHour = System.DateTime.Now.Hour;
		
		// Hour buckets: 1–4 late, 5–11 morning, 12–16 afternoon; 17–23 and hour 0 fall to the
		// evening greeting.
		if (curHour > 0 && curHour < 5)
		{
			CharacterManager.instance.PlayRandomWelcomeLate();
		}
		else if (curHour > 4 && curHour < 12)
		{
			CharacterManager.instance.PlayRandomWelcomeMorning();
		}
		else if (curHour > 11 && curHour < 17)
		{
			CharacterManager.instance.PlayRandomWelcomeAfternoon();
		}
		else
		{
			CharacterManager.instance.PlayRandomWelcomeEvening();
		}

		// Blocks until the code dialog leaves CodeBox, then switches to BetweenGames before the
		// new-game dialog opens.
		while (StateManager.instance.State == States.CodeBox)
			yield return 0;
		
		yield return new WaitForSeconds(0.15f);
		StateManager.instance.State = States.BetweenGames;
		
		NovaSweeperUIManager.instance.StartNewGameDialog(false);
		
		yield return 0;
	}
	
	IEnumerator MoonSpin()
	{
		moonRise.SendMessage("Fly", true);
		
		float moonSpinStartTime = 0;
		// Spin-up and spin-down each take half of one random draw from the range, e.g. a draw of 7
		// gives 3.5 s per half.
		float moonSpinHalfDuration = moonSpinInDuration.random / 2f;
		float moonOldSpin;
		float moonNewSpin = moonSpinInMagnitude;
		PlanetRotation moonConstantRotation = moonGlobe.GetComponent(typeof(PlanetRotation)) as PlanetRotation;
		
		if(!moonConstantRotation)
			yield break;
			
		moonOldSpin = moonConstantRotation.magnitude;
		
		while (moonSpinStartTime < moonSpinHalfDuration)
		{
			// Berp eases from the current magnitude toward moonSpinInMagnitude; the second loop
			// lerps back, and the final assignment restores the exact starting magnitude because
			// the last frame's fraction stays below 1.
			moonConstantRotation.magnitude = Mathfx.Berp(moonOldSpin, moonNewSpin, moonSpinStartTime / moonSpinHalfDuration);
			moonSpinStartTime += Time.deltaTime;
			yield return 0;
		}
		
		moonSpinStartTime = 0;
		while (moonSpinStartTime < moonSpinHalfDuration)
		{
			moonConstantRotation.magnitude = Mathf.Lerp(moonNewSpin, moonOldSpin, moonSpinStartTime / moonSpinHalfDuration);
			moonSpinStartTime += Time.deltaTime;
			yield return 0;
		}
		moonConstantRotation.magnitude = moonOldSpin;
	}
	
	void Update()
	{
		// Only Playing advances the clock, so entering Won or GameOver freezes GameTime for the
		// score formulas.
		if (StateManager.instance.State == States.Playing) 
		{
			GameTime += Time.deltaTime;
		}
	}
	
	void OnDisable()
    {
        // Clears the cached instance so the next lookup searches the scene again.
        s_Instance = null;
    }
 
     
    void OnEnable()
    {
        s_Instance = this;
    }
	
	IEnumerator ClearBoard()
	{
		AudioSourcex.PlayClipAtTransform(falloutSound, Camera.main.transform, 0.5f);
		
		// Sends the board along its Fallout movement, polls its InterpolatedMovement each frame
		// and destroys the board only once the motion finishes, so callers yielding on this
		// coroutine resume with the board gone.
		board.gameObject.SendMessage("MoveTo", new MovementData(null, "Fallout", 1.5f, InterpolationType.Hermite, .1f, true));
		InterpolatedMovement im = board.GetComponent(typeof(InterpolatedMovement)) as InterpolatedMovement;
		
		while(im.Moving)
			yield return 0;
			
		Destroy(board.gameObject);
	}
	
	IEnumerator NewGameSignal()
	{
		//Need to tell the last game to clean up
		if(board != null)
		{
			// Waits for the previous board to fall away and be destroyed before the new-game line
			// plays and the fireworks stop.
			yield return StartCoroutine("ClearBoard");
		}
		
		gameObject.SendMessage("PlayRandomNewGame");
		fireworksGuns.SendMessage("Toggle", false);
	}
	
	void InitiateNewGame()
	{
		// Spawns the sparkle effect, starts game music and zeroes time and clicks; the state only
		// becomes Playing in StartGame.
		Instantiate(magicSparklePrefab);
	
		AudioManager.instance.PlayGameMusic(5);
		GameTime = 0;
		TotalClicks = 0;
	}
	
	void StartGame()
	{
		StateManager.instance.State = States.Playing;
	}
	
	IEnumerator MoonFlare()
    {
        float flareStartTime = 0;
    	float flareDuration = 1;
    
    	// Without a GlowEffect on the main camera the flare is skipped.
    	GlowEffect ge = Camera.main.GetComponent(typeof(GlowEffect)) as GlowEffect;
    
    	if(!ge)
    		yield break;
    
    	float oldIntensity = ge.glowIntensity;
    	
    	while (flareStartTime < flareDuration)
		{
			// Rises to intensity 2 over one second with Sinerp, falls back with a lerp over
			// another second, then restores the exact original value.
			ge.glowIntensity = Mathfx.Sinerp(oldIntensity, 2f, flareStartTime / flareDuration);
			flareStartTime += Time.deltaTime;
			yield return 0;
		}
		
		flareStartTime = 0;
		while (flareStartTime < flareDuration)
		{
			ge.glowIntensity = Mathf.Lerp(2f, oldIntensity, flareStartTime / flareDuration);
			flareStartTime += Time.deltaTime;
			yield return 0;
		}
		ge.glowIntensity = oldIntensity;
    }

	void UnsureButtonPressed()
	{
		// Flag and unsure modes are mutually exclusive: each button sets one flag and hides the
		// other cursor, and TurnOffCursors clears both.
		unsureCursorOn = true;
		flagCursorOn = false;
		
		unsureCursor.Visible = true;
		flagCursor.Visible = false;
	}
	
	void FlagButtonPressed()
	{
		unsureCursorOn = false;
		flagCursorOn = true;
		
		unsureCursor.Visible = false;
		flagCursor.Visible = true;
	}

	public void TurnOffCursors()
	{
		unsureCursorOn = false;
		flagCursorOn = false;
		
		unsureCursor.Visible = false;
		flagCursor.Visible = false;
	}
	
	
	IEnumerator Win() 
	{
		// Setting Won first stops GameTime in Update, so the score below uses the finishing time.
		StateManager.instance.State = States.Won;
		
		//Set the score
		
		AudioSourcex.PlayCrumbAtTransform(winSound, Camera.main.transform);
		
		switch(difficulty)
		{
			case Difficulty.Satellite:
				// Score is (base − rate × seconds) clamped to [100, base] then doubled; e.g.
				// Satellite in 60 s: 50000 − 36000 = 14000, ×2 = 28000. A difficulty outside these
				// cases leaves lastScore as it was.
				lastScore = (int)(Mathf.Clamp(50000 - 600 * GameTime, 100, 50000) * 2);
				break;
			case Difficulty.Moon:
				lastScore = (int)(Mathf.Clamp(130000 - 400 * GameTime, 100, 130000) * 2);
				break;
			case Difficulty.Lunatic:
				lastScore = (int)(Mathf.Clamp(250000 - 350 * GameTime, 100, 250000) * 2);
				break;
		}
		lastDidWin = true;
		
		//Award the brain usage credit
		lastBrainBonus = Mathf.Clamp(Mathf.Pow(lastScore/100000f, .8f), .1f, .15f);
		
		// The bonus is (score/100000)^0.8 clamped to [0.1, 0.15]; 28000 gives about 0.36, clamped
		// to 0.15, and the minimum winning score of 200 lands on the 0.1 floor.
		BrainManager.instance.BrainUsage += lastBrainBonus;
		
		gameObject.SendMessage("PlayRandomWin");
		
		AudioManager.instance.PlayTitleMusic(.25f);
		// Fireworks start after a random 1 to 1.5 s delay via Invoke, independent of the waits
		// below.
		Invoke("ToggleFireworksOn", Random.Range(1, 1.5f));
		
		//Display end game congo dialog
		congratsObject.active = true;
		congratsObject.SendMessage("Fly", true);
		
		yield return new WaitForSeconds(1.5f);
		
		GUITextHighlight.Highlight( congratsObject.guiText, 1.5f );
		
		yield return new WaitForSeconds(1.5f);
		
		// After three fixed seconds the congratulations stay up for up to five more, or until a
		// key or click.
		yield return StartCoroutine("DelayIntervalOrClick", 5f);
		
		congratsObject.SendMessage("Fly", false);
		
		//Clear the game
		yield return StartCoroutine("ClearBoard");
		
		congratsObject.active = false;
		
		// The score is recorded only after the board is cleared, and the state becomes
		// BetweenGames before the end-game dialog is requested.
		HighscoreManager.instance.AddScore(lastScore);
		
		//Show the end game diaglog
		StateManager.instance.State = States.BetweenGames;
		gameObject.SendMessage("StartEndGameDialog", true);
	}
	
	void ToggleFireworksOn()
	{
		fireworksGuns.SendMessage("Toggle", true);
	}
	
	IEnumerator Lose() 
	{
		//Set the score
		float percentageRevealed = board.PercentageRevealed();
		
		// The revealed fraction is read before ClearBoard destroys the board; setting GameOver
		// then freezes GameTime.
		StateManager.instance.State = States.GameOver;
		
		gameObject.SendMessage("PlayRandomBadMoveOverride");
			
		Camera.main.gameObject.SendMessage("Waver");	
		
		yield return new WaitForSeconds(.5f);

		AudioManager.instance.PlayTitleMusic(.25f);
		
		yield return new WaitForSeconds(2);
		
		// Unlike Win, the loss screen waits with no time limit for a key or mouse press.
		yield return StartCoroutine("DelayClick");
		
		//Clear the game
		yield return StartCoroutine("ClearBoard");
		
		StateManager.instance.State = States.BetweenGames;
		
		// A loss adds a fixed 0.01 brain bonus, below the 0.1 floor a win earns.
		lastBrainBonus = 0.01f;
		BrainManager.instance.BrainUsage += lastBrainBonus;
		
		// percentageRevealed is scaled to a 0–100 percentage here and multiplies the base score
		// below, e.g. Satellite at 60 s with 0.4 revealed: 14000 × 0.4 = 5600.
		lastPercentageCleared = Mathf.Clamp(percentageRevealed * 100, 0, 100);
		
		switch(difficulty)
		{
			case Difficulty.Satellite:
				lastScore = (int)(Mathf.Clamp(50000 - 600 * GameTime, 100, 50000) * percentageRevealed);
				break;
			case Difficulty.Moon:
				lastScore = (int)(Mathf.Clamp(130000 - 400 * GameTime, 100, 130000) * percentageRevealed);
				break;
			case Difficulty.Lunatic:
				lastScore = (int)(Mathf.Clamp(250000 - 350 * GameTime, 100, 250000) * percentageRevealed);
				break;
		}
		lastDidWin = false;
		
		HighscoreManager.instance.AddScore(lastScore);
		
		//Show the end game diaglog
		gameObject.SendMessage("StartEndGameDialog", true);
	}
}
