/*
 * Runs a card-matching memory game. Start plays the intro in order: title music, the fly-ins, the
 * moon spin, the code dialog and a welcome line that depends on the hour. It then hands off to the
 * new-game dialog. InitiateNewGame deals shuffled pairs onto a square grid, FlippedCard resolves
 * each pair of flipped cards, and Win scores the round once cardsLeft reaches zero. The selected
 * cards, allCardsLocked, cardsLeft, GameTime and Mismatches are shared between these coroutines.
 * Several of them are started by string name, so those strings must match the method names.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RemembranceManager : MonoBehaviour
{
	/// <summary>
	/// Cached by the instance getter and cleared in Awake, so a freshly loaded scene looks the
	/// object up again.
	/// </summary>
	private static RemembranceManager s_Instance;

	public static RemembranceManager instance
	{
		get {
			
			// On first access the scene is searched once; if nothing is found the error is logged
			// and callers receive null.
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(RemembranceManager)) as RemembranceManager;
				
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one RemembranceManager in the scene.");
			}

			return s_Instance;
		}
	}
	
	public FlyInAndOut lunaFly;
	public FlyInAndOut moonRise;
	public PlanetRotation moonGlobe;
	
	public RemembranceCard[] cardPrefabs;

	public Range moonSpinInDuration = new Range(6.0f, 8.0f);
	public float moonSpinInMagnitude = 100.0f;

	public enum Difficulty { Hard = 1, Normal = 0 }
	public Difficulty m_Difficulty;

	public Transform cardSack;
	public Transform cardSpawnPoint;
	
	public float cardSpawnScale = 0.01f;
	public float cardTravelTime = 0.3f;
	/// <summary>
	/// These three are zero until InitializeDifficulty sets them from m_Difficulty.
	/// </summary>
	private float cardSpacing;
	private float cardFinalScale;

	private int rowSize;
	
	public AudioClip titleMusic;
	public AudioClip gameMusic;
	
	/// <summary>
	/// Set to rowSize squared when a game is dealt and lowered by two on each match.
	/// </summary>
	public int cardsLeft;
	
	public RemembranceCard selectedCard1;
	public RemembranceCard selectedCard2;
	
	public GameObject bigSparkleEffect;
	public GameObject correctEffect;
	
	/// <summary>
	/// Raised while a pair of flipped cards is being resolved.
	/// </summary>
	public bool allCardsLocked = false;
	
	public GUIText MismatchesTextObject;
	private int mismatches;
	
	public GameObject fireworksGuns;

	public int lastScore;
	public float lastBrainBonus;
	
	public AudioCrumb cardFlyCrumb;
	public AudioCrumb boardClearCrumb;
	public AudioCrumb matchCardCrumb;
	public AudioCrumb cloudActivateCrumb;
	public AudioCrumb cardFlipUpCrumb;
	public AudioCrumb cardFlipDownCrumb;
	public AudioCrumb showAllCrumb;
	
	public ParticleEmitter cardCloud;

	public GUIText GameTimeTextObject;
	private float gameTime;
	
	public int Mismatches {
		get {
			return mismatches;
		}
		// The setter also rewrites the on-screen text, so MismatchesTextObject must be assigned
		// before any assignment.
		set {
			mismatches = value;
			MismatchesTextObject.text = "Mismatches: " + mismatches.ToString("N0");
		}
	}

	public float GameTime {
		get {
			return gameTime;
		}
		// Like Mismatches, each assignment refreshes GameTimeTextObject.
		set {
			gameTime = value;
			GameTimeTextObject.text = "Time: " + Timex.FormatTime(gameTime);
		}
	}

	public string GetDifficultyText(Difficulty diff) {

		if (diff == Difficulty.Normal)
			return "Normal (4x4)";

		return "Hard (6x6)";
	}
	
	void Awake ()
	{
		s_Instance = null;

	}
	
	IEnumerator Start ()
	{
		GameTime = 0;

		Mismatches = 0;
		
		AudioManager.instance.PlayMusic (titleMusic, 0f, 0.4f);

		// 1 second of nothing seems to make the code entry window work better.
		yield return new WaitForSeconds (1f);

		// Wait for splash screen to go away.
		while (SplashManager.instance.performing)
			yield return 0;

		lunaFly.SendMessage ("Fly", true);
			
		yield return StartCoroutine ("DelayIntervalOrClick", 1f);
			
		StartCoroutine ("MoonSpin");

		// Let the luna animation play out a bit before showing the code box.
		yield return new WaitForSeconds(0.2f);
		
		GUIBase.instance.StartCodeDialog ();
		
		// Wait for code box to be out of the way.
		if (StateManager.instance.State == States.CodeBox)
			yield return new WaitForSeconds(0.15f);

		// Play welcome audio in character.
		int hour = System.DateTime.Now.Hour;
		// Hours 1–4 get the late line, 5–11 morning and 12–16 afternoon; hour 0 and 17–23 fall
		// through to evening.
		if (hour > 0 && hour < 5)
			CharacterManager.instance.PlayRandomWelcomeLate();
		else if (hour > 4 && hour < 12)
			CharacterManager.instance.PlayRandomWelcomeMorning();
		else if (hour > 11 && hour < 17)
			CharacterManager.instance.PlayRandomWelcomeAfternoon();
		else
			CharacterManager.instance.PlayRandomWelcomeEvening();
		
		// Wait for welcome audio to finish.
		while (StateManager.instance.State == States.CodeBox)
			yield return 0;

		// Let it rest for a moment.
		yield return new WaitForSeconds(0.15f);
		
		// Hands control to the new-game dialog only after the code box has left the CodeBox state.
		StateManager.instance.State = States.BetweenGames;
		RemembranceUIManager.instance.StartNewGameDialog (false);

		yield return 0;
	}

	/// <summary>
	/// Ends when the delay has elapsed or on the first key or mouse-button press, which lets the
	/// player skip ahead.
	/// </summary>
	IEnumerator DelayIntervalOrClick (float delay)
	{
		float elapsed = 0;
		
		while (elapsed < delay && !Input.anyKeyDown && !Input.GetMouseButtonDown (0)
		&& !Input.GetMouseButtonDown (1) && !Input.GetMouseButtonDown (2)) {
			elapsed += Time.deltaTime;
			yield return 0;
		}
	}

	IEnumerator DelayClickOrFinishedPlaying (Animation anim)
	{
		
		while (anim.isPlaying && !Input.anyKeyDown && !Input.GetMouseButtonDown (0)
		&& !Input.GetMouseButtonDown (1) && !Input.GetMouseButtonDown (2)) {
			yield return 0;
		}
		
		// After a skip, the animation is sped up tenfold instead of cut off, so it still reaches
		// its end before the wait below returns.
		if (anim.isPlaying) {
			foreach (AnimationState state in anim) {
				state.speed *= 10;
			}
		}
		
		while (anim.isPlaying) {
			yield return 0;
		}
	}
	
	IEnumerator ClearBoard ()
	{
	
		// With an empty sack this returns at once, so the first game starts without the 4-second
		// clear.
		if (cardSack.childCount > 0)
		{
	
			yield return new WaitForSeconds(0.9f);

		
			AudioSourcex.PlayCrumbAtTransform(boardClearCrumb, Camera.main.transform);
			
			yield return new WaitForSeconds(0.1f);
	
			foreach (Transform child in cardSack) {
		  		
				// Cards get a Rigidbody here if they lack one, so the random push below can
				// scatter them.
				if(!child.rigidbody)
					child.gameObject.AddComponent(typeof(Rigidbody));

				child.rigidbody.AddTorque(Random.onUnitSphere, ForceMode.VelocityChange);
				child.rigidbody.AddForce(Random.onUnitSphere, ForceMode.VelocityChange);
	
				Instantiate(bigSparkleEffect, child.position, Quaternion.identity);
			}
			
			yield return new WaitForSeconds(3);

			foreach (Transform child in cardSack) {
		 		Destroy(child.gameObject);
			}
		
		}
		
	}
	
	IEnumerator NewGameSignal ()
	{
	
		// The old board is fully cleared before NewGame runs.
		yield return StartCoroutine ("ClearBoard");

		StartCoroutine ("NewGame");
	
	}
	
	IEnumerator Win ()
	{
		StateManager.instance.State = States.Won;
		// Score drops per second played. Normal at 30 s gives 50000 − 21000 = 29000 and hits the
		// floor of 100 after about 71 s. Hard at 300 s gives 50000 − 28500 = 21500.
		if (m_Difficulty == Difficulty.Hard)
			lastScore = (int)Mathf.Clamp(50000-95*GameTime, 100, 50000);
		else
			lastScore = (int)Mathf.Clamp(50000-700*GameTime, 100, 50000);

		// With a score of 29000, 0.58 to the power 0.8 is about 0.65. The minimum score of 100
		// gives about 0.007, which is clamped up to 0.1.
		lastBrainBonus = Mathf.Clamp(Mathf.Pow(lastScore/50000f, 0.8f), 0.1f, 1.5f);
		BrainManager.instance.BrainUsage += lastBrainBonus;

		gameObject.SendMessage("PlayRandomWin");

		AudioManager.instance.PlayMusic (titleMusic, 0.25f, 0.4f);

		// Fireworks start after a random 1–1.5 s while the skippable 5 s pause runs; the score is
		// recorded only after that pause.
		Invoke("ToggleFireworksOn", Random.Range(1f, 1.5f));
		yield return StartCoroutine ("DelayIntervalOrClick", 5f);

		HighscoreManager.instance.AddScore(lastScore);

		StateManager.instance.State = States.BetweenGames;

		gameObject.SendMessage("StartEndGameDialog", true);
		
	}

	void ToggleFireworksOn() {

		fireworksGuns.SendMessage("Toggle", true);

	}

	IEnumerator FlippedCard (RemembranceCard card)
	{

		// The flip sound plays for every call, even when two cards are already held and nothing
		// else happens.
		AudioSourcex.PlayCrumbAtTransform(cardFlipUpCrumb, Camera.main.transform);

		// The first flip only records and locks the card; while two are held every card is locked
		// until the pair resolves.
		if (!selectedCard1)
		{
			selectedCard1 = card;
			card.locked = true;
		} else if (!selectedCard2) {
	
			selectedCard2 = card;
			card.locked = true;
		
			// Pairs are matched by cardNumber, not by object, because the deck holds two copies of
			// each prefab.
			if (selectedCard1.cardNumber == selectedCard2.cardNumber) {
		
				allCardsLocked = true;
				// Holds allCardsLocked for 0.08 s before the match effects play.
				yield return new WaitForSeconds(0.08f);
				allCardsLocked = false;
				
				AudioSourcex.PlayCrumbAtTransform(matchCardCrumb, selectedCard2.transform);
	
				CharacterManager.instance.MadeGoodMove();

				Instantiate(correctEffect, selectedCard1.transform.position, Quaternion.identity);
				Instantiate(correctEffect, selectedCard2.transform.position, Quaternion.identity);
			
				selectedCard1.gameObject.AddComponent(typeof(Rigidbody));
				selectedCard1.rigidbody.AddForce (Vector3.forward, ForceMode.VelocityChange);
				selectedCard1.rigidbody.AddTorque (Random.onUnitSphere * 3, ForceMode.VelocityChange);
		
				selectedCard2.gameObject.AddComponent(typeof(Rigidbody));
				selectedCard2.rigidbody.AddForce (Vector3.forward, ForceMode.VelocityChange);
				selectedCard2.rigidbody.AddTorque (Random.onUnitSphere * 3, ForceMode.VelocityChange);
		
				
				// Matched cards are pushed off with random spin and destroyed 6 s later, by which
				// time they have flown out of view.
				Destroy(selectedCard1.gameObject, 6);
				Destroy(selectedCard2.gameObject, 6);
				
				cardsLeft -= 2;
		
				if (cardsLeft <= 0)
					StartCoroutine ("Win");
					
			} else {
		
				allCardsLocked = true;
				
				CharacterManager.instance.MadeBadMove();
				
				Mismatches += 1;
				
				// On a mismatch both cards stay face up for 0.85 s with all cards locked.
				yield return new WaitForSeconds(0.85f);

				allCardsLocked = false;

				// The locks are cleared first; then each card receives the same OnMouseDown
				// message a click would send, to turn it back.
				selectedCard1.locked = false;
				selectedCard2.locked = false;

				selectedCard1.gameObject.SendMessage("OnMouseDown");
				selectedCard2.gameObject.SendMessage("OnMouseDown");
		
				AudioSourcex.PlayCrumbAtTransform(cardFlipDownCrumb, Camera.main.transform);

			}
		
			// Cleared after either outcome. Until then both fields stay set through the waits, so
			// any flip made during that window is ignored apart from its sound.
			selectedCard1 = null;
			selectedCard2 = null;
		
		}

	}

	IEnumerator DoneNewGame()
	{
		yield return 0;
	}

	/// <summary>
	/// Entering Playing is what lets Update start counting GameTime.
	/// </summary>
	void DoneFlipCards() {
		StateManager.instance.State = States.Playing;
	}
	
	IEnumerator NewGame ()
	{
		CharacterManager.instance.PlayRandomNewGame();

		yield return 0;
	}

	IEnumerator InitiateNewGame ()
	{
		InitializeDifficulty();

		// 16 cards on Normal and 36 on Hard, so cardPrefabs needs at least 8 or 18 entries.
		cardsLeft = rowSize * rowSize;
		Mismatches = 0;
		GameTime = 0;

		// Distinct prefabs are drawn at random and each goes in twice, so every number dealt
		// forms exactly one pair.
		List<RemembranceCard> prefabs = new List<RemembranceCard>(cardPrefabs);
		List<RemembranceCard> deck = new List<RemembranceCard>();
		while (deck.Count < cardsLeft) {
			RemembranceCard prefab = prefabs[Random.Range(0, prefabs.Count)];
			// Removing the drawn prefab keeps any card number from being dealt in more than one
			// pair.
			prefabs.Remove(prefab);
			deck.Add(prefab);
			deck.Add(prefab);
		}

		// Grid places are filled row by row from the top, each with a random card from the deck,
		// one card a frame.
		for (int i = 0; i < cardsLeft; i++) {
			int pick = Random.Range(0, deck.Count);
			RemembranceCard card = Instantiate(deck[pick], cardSpawnPoint.position, cardSpawnPoint.rotation) as RemembranceCard;
			deck.RemoveAt(pick);
			card.transform.parent = cardSack;
			card.transform.localScale = Vector3.one * cardSpawnScale;
			// For Normal, i = 5 sits in column 1 and row 1. That gives x = (1 − 1.5) × 4.3 = −2.15
			// and y = (1.5 − 1) × 4.3 = 2.15, on a grid centred on cardSack.
			Vector3 place = new Vector3(i % rowSize - (rowSize - 1) / 2f, (rowSize - 1) / 2f - i / rowSize, 0) * cardSpacing;
			StartCoroutine(FlyCard(card.transform, place));
			yield return 0;
		}
	}

	IEnumerator FlyCard (Transform card, Vector3 place)
	{
		AudioSourcex.PlayCrumbAtTransform(cardFlyCrumb, cardSpawnPoint);

		Vector3 start = card.localPosition;
		float time = 0f;

		// Position and scale share one progress fraction, so each card grows from cardSpawnScale
		// to cardFinalScale while it travels.
		while (time < cardTravelTime) {
			card.localPosition = Vector3.Lerp(start, place, time/cardTravelTime);
			card.localScale = Vector3.one * Mathf.Lerp(cardSpawnScale, cardFinalScale, time/cardTravelTime);
			time += Time.deltaTime;
			yield return 0;
		}

		// The last frame's fraction stays below 1, so the end values are set exactly here. If
		// cardTravelTime is zero or less, the card jumps straight to them.
		card.localPosition = place;
		card.localScale = Vector3.one * cardFinalScale;
	}
	
	void FlipCards ()
	{
		AudioSourcex.PlayCrumbAtTransform(showAllCrumb, Camera.main.transform);
	
		// Every component under cardSack receives PseudoFlip.
		cardSack.BroadcastMessage("PseudoFlip");
	}

	void ActivateCloud()
	{
		AudioSourcex.PlayCrumbAtTransform(cloudActivateCrumb, cardCloud.transform);
		cardCloud.emit = true;

	}

	void DeactivateCloud()
	{
		cardCloud.emit = false;
	}

	void InitializeDifficulty()
	{
		// Only the two enum values are handled; any other value leaves the previous layout in
		// place.
		switch (m_Difficulty) {
		
			case Difficulty.Normal:
				rowSize = 4;
				cardSpacing = 4.3f;
				cardFinalScale = 2f;
				break;
			
			case Difficulty.Hard:
				rowSize = 6;
				cardSpacing = 3f;
				cardFinalScale = 1.4f;
				break;
			
		}
		
	}
	
	IEnumerator MoonFlare ()
	{
	
		float time = 0f;
	
		// Exits quietly if the main camera has no GlowEffect.
		GlowEffect glow = Camera.main.GetComponent(typeof(GlowEffect)) as GlowEffect;
	
		if (!glow) {
			yield break;
		}
		
		float glowStart = glow.glowIntensity;
	
		// Glow eases up to 2 over 1.25 s, falls linearly back over another 1.25 s, and is then
		// restored exactly.
		while (time < 1.25f) {
			glow.glowIntensity = Mathfx.Sinerp (glowStart, 2f, time/1.25f);
			time += Time.deltaTime;
			yield return 0;
		}
	
		time = 0;
	
		while (time < 1.25f) {
			glow.glowIntensity = Mathf.Lerp (2f, glowStart, time/1.25f);
			time += Time.deltaTime;
			yield return 0;
		}
	
		glow.glowIntensity = glowStart;
		
	}
	
	IEnumerator MoonSpin ()
	{
	
		// The moon rise is sent before the component check, so it plays even when the spin is
		// skipped.
		moonRise.SendMessage("Fly", true);
		
		float time = 0f;
		// Each of the two phases lasts half of the value drawn from moonSpinInDuration, so
		// together they last that whole value.
		float duration = moonSpinInDuration.random / 2f;
		
		float degreesPerSecond = moonSpinInMagnitude;
	
		PlanetRotation rotationComponent = moonGlobe.GetComponent(typeof(PlanetRotation)) as PlanetRotation;
		
		if (!rotationComponent)
		{
			yield break;
		}
		
		// The spin ends at the magnitude it started from.
		float rotationStart = rotationComponent.magnitude;
		float rotationEnd = rotationStart;
		
		while (time < duration) {		
			// Mathfx.Berp drives the rise to moonSpinInMagnitude; the fall back below is linear.
			rotationComponent.magnitude = Mathfx.Berp(rotationStart, degreesPerSecond, time/duration);
			time += Time.deltaTime;
			yield return 0;
		}
	
		time = 0;
	
		while (time < duration) {
			rotationComponent.magnitude = Mathf.Lerp (degreesPerSecond, rotationEnd, time/duration);
			time += Time.deltaTime;
			yield return 0;
		}
	
		rotationComponent.magnitude = rotationEnd;
		
	}

	void Update()
	{

		// The clock runs only in the Playing state, so intro, dealing and winning time never count
		// toward the score.
		if (StateManager.instance.State == States.Playing)
			GameTime += Time.deltaTime;

	}

	

}
