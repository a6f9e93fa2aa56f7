using UnityEngine;
using System.Collections;

/// <summary>
/// the choices get shown
/// the player answers one of the choices
/// FallacyManager checks the answer
/// </summary>
/// 
public class FallacyManager : MonoBehaviour
{

	static FallacyManager s_Instance = null;

	public static FallacyManager instance
	{
		get {
			if (s_Instance == null) {
				// This is used only until OnEnable assigns s_Instance. If nothing is found it logs
				// and returns null, so callers would fail.
				s_Instance = FindObjectOfType(typeof(FallacyManager)) as FallacyManager; 
				if (s_Instance == null) {
					Debug.Log("Error: There needs to be exactly one FallacyManager in the scene.");
				}
			}
			return s_Instance;
		}
	}
	
	//the wizard parent
	public FlyInAndOut wizFly;

	//the fun thingy
	public GUIText congratulationsText;
	public GameObject newGameEffect;
	public GameObject newGameEffectOverlay;
	public AudioCrumb newGameZap;
	public float lastBrainBonus;
	int quizSelection = 0;

	int correctAnswers = 0;

	bool awaitingInput = false;
	public enum PlayerInputResult { Incomplete, Success, Wrong };
	PlayerInputResult inputResult = PlayerInputResult.Incomplete;

	int totalQuestions = -1;

	public int QuizSelection
	{
		get { return quizSelection; }
		set { quizSelection = value; }
	}
	public int CorrectAnswers
	{
		get { return correctAnswers; }
	}

	public bool AwaitingInput
	{
		get { return awaitingInput; }
	}

	public int TotalQuestions {
		get { return totalQuestions; }
	}

	public GUIText questionTextObject;

	public TextMeshTyper[] buttons;

	public TextMeshTyper questionDisplay;

	public AudioClip[] crowdCheerClips;
	public AudioClip[] crowdAwwClips;

	public AudioSource whaleThing;

	bool whaleIn = false;

	int correctAnswer = -1;//the answer it wants

	//should correlate to question number
	int currentQuestion = -1;

	public int CurrentQuestion
	{
		get { return currentQuestion; }
		set
		{
			currentQuestion = value;
			// The label is 1-based. With currentQuestion 0 and totalQuestions 9 it reads
			// "Question: 1/9". Each set updates it, including the loop's increments.
			questionTextObject.text = "Question: " + (currentQuestion+1).ToString("N0") + "/" + totalQuestions.ToString("N0");
		}
	}

	int lastCrowdCheer = -1;
	int lastCrowdAww = -1;

	//for the night effect;
	public float fadeOutToNightSpeed = 3f;
	public float fadeInToDaySpeed = 1f;
	
	public GameObject[] nightObjects;

	public GameObject fireworksContainer;

	// init game
	IEnumerator Start ()
	{
		//set the question
		CurrentQuestion = CurrentQuestion;
		
		//this is the start screen
		questionDisplay.Text = FallacyData.instance.IntroText;

		StateManager.instance.State = States.BlockingAnimation;



		wizFly.gameObject.SetActiveRecursively(false);

		
		yield return new WaitForSeconds(0.05f);
		
		//play the title song
		AudioManager.instance.PlayTitleMusic(0.4f);
		
		// The wizard stays hidden until the splash has finished.
		while (SplashManager.instance.performing)
			yield return 0;
		
		
		//fly in the wizard
		wizFly.gameObject.SetActiveRecursively(true);
		wizFly.SendMessage("Fly", true);
		
		while( wizFly.m_IsFlying )
			yield return 0;
		
		//bring out the name text box
		GUIBase.instance.StartCodeDialog();
		
		
		if(StateManager.instance.State == States.CodeBox)
		{
			yield return new WaitForSeconds(0.15f);
		}
		
		//find the hour
		int hour = System.DateTime.Now.Hour;
		
		// Hour 0 falls to the else branch, so midnight is greeted as evening. Only 1 to 4 gets the
		// late greeting.
		if( hour > 0 && hour < 5 )
		{
			//welcome late
			CharacterManager.instance.PlayRandomWelcomeLate();
		}
		else if( hour > 4 && hour < 12  )
		{
			//morning
			CharacterManager.instance.PlayRandomWelcomeMorning();
		}
		else if( hour > 11 && hour < 17 )
		{
			//afternoon
			CharacterManager.instance.PlayRandomWelcomeAfternoon();
		}
		else
		{
			//evening
			CharacterManager.instance.PlayRandomWelcomeEvening();
		}
		
		// The game holds here until the name dialog closes, and only then does it allow starting a
		// game.
		while( StateManager.instance.State == States.CodeBox )
			yield return 0;
		
		
		StateManager.instance.State = States.BetweenGames;

		//enter last stage
		StartCoroutine("WaitForClickAtBeginning");
	}

	//wait for the player to click, then open the new game dialog
	IEnumerator WaitForClickAtBeginning()
	{
		while(true)
		{
			

			GUILayer layer = Camera.main.GetComponent(typeof(GUILayer)) as GUILayer;

			if (Input.anyKey || Input.GetMouseButton(0) || Input.GetMouseButton(2) || Input.GetMouseButton(3)) {

				// A click only starts the game when it isn't over a GUI element, so clicks on the
				// dialogs are ignored.
				if( layer.HitTest(Input.mousePosition) == null )
				{
					FallacyUIManager.instance.CloseDialogsForEndGame();
					FallacyUIManager.instance.StartNewGameDialog(false);

					yield break;

				}
			}

			yield return 0;
		}
	}

	public void StopAttract()
	{
		StopCoroutine("WaitForClickAtBeginning");
	}
	
	//new game confirm pressed
	IEnumerator NewGameConfirmPressed()
	{
		//stop previous games
		StopCoroutine("PlayGame");
		StopCoroutine("WaitForClickAtBeginning");

		CharacterManager.instance.PlayRandomNewGame();//game start
		
		while( CharacterManager.instance.State == CharacterManager.States.newGame )
			yield return 0;
	}
	
	//diminishes brightness
	void FadeToNight()
	{
		foreach(GameObject obj in nightObjects )
		{
			obj.SendMessage("FadeToNight", fadeOutToNightSpeed);
		}
	}
	
	//restore brightness
	void FadeToDay()
	{
		foreach(GameObject obj in nightObjects )
		{
			obj.SendMessage("FadeToDay", fadeInToDaySpeed);
		}
	}
	
	//begin a new game
	IEnumerator InitiateNewGame()
	{
		AudioManager.instance.PlayGameMusic(5f);

		//make sure whale is out
		if( whaleIn )
		{
			whaleThing.gameObject.SendMessage("Fly", false);
			whaleIn = false;
		}

		//turn on the effect
		newGameEffect.BroadcastMessage("Toggle", true);
		
		yield return new WaitForSeconds(.75f);
		
		newGameEffectOverlay.BroadcastMessage("SetVisible", true);
		
		//wait
		yield return new WaitForSeconds(.05f);
		
		fireworksContainer.SendMessage("Toggle", false);
		
		FadeToDay();
		
		//clean up
		newGameEffectOverlay.BroadcastMessage("SetVisible", false);
		questionDisplay.Text = "";
		for (int i = 0; i < buttons.Length; i++) {
			buttons[i].Text = "";
		}

		newGameZap.Play();
		

		newGameEffect.BroadcastMessage("Toggle", false);
		
		
		yield return new WaitForSeconds(1f);
	}
	
	
	//done new game
	IEnumerator DoneNewGame()
	{
		StartCoroutine("PlayGame");
		yield return 0;
	}
	
	void OnDisable()
	{
		// This is cleared on disable so the getter searches again rather than returning a disabled
		// manager.
		s_Instance = null;
	}

	void OnEnable () 
	{
		s_Instance = this;
	}
	
	#region Coroutines
	
	//wait x seconds or until player clicks to proceed
	IEnumerator DelayIntervalOrClick (float delay)
	{
		float cumulative = 0f;
		
		while( cumulative < delay )
		{
			cumulative += Time.deltaTime;
			
			//if click, break out of loop
			if(Input.anyKeyDown
				|| Input.GetMouseButtonDown(0)
				|| Input.GetMouseButtonDown(1)
				|| Input.GetMouseButtonDown(2)
			   )
				break;
			
			yield return 0;
		}
	}
	
	IEnumerator WaitUntilDoneCustom()
	{
		while( CharacterManager.instance.State == CharacterManager.States.custom )
		{
			yield return 0;
		}
	}
	
	//play a custom character animation based on name
	IEnumerator PlayCustom(string name)
	{
		CharacterManager.instance.PlayRandomAnimationUsingContainer(name);
		
		//wait until animation is done
		yield return StartCoroutine("WaitUntilDoneCustom");
	}
	#endregion
	
	//player chose an answer
	public void ChoseAnswer(int answerNumber)
	{
		if (answerNumber == correctAnswer) {
			inputResult = PlayerInputResult.Success;
		} else {
			inputResult = PlayerInputResult.Wrong;
		}

		awaitingInput = false;
	}

	//wait for input or time depending on settings
	IEnumerator PlayGame()
	{
		//init character state
		ScoreManager.instance.Score = 0;
		StateManager.instance.State = States.Playing;
		CharacterManager.instance.silliesOn = false;

		//correct answers count
		correctAnswers = 0;

		FallacyData.Quiz curQuiz = FallacyData.instance.Quizzes[QuizSelection];

		//set total questions
		totalQuestions = curQuiz.Questions.Length + 1;

		//set to first question
		CurrentQuestion = 0;

		//play intro
		yield return StartCoroutine("PlayCustom", "Start");

		// randomRowSpot ranges over 0..totalQuestions-1, so the decoy can land first or last. Once
		// it has shown, each later slot reads Questions[CurrentQuestion - 1], so every real
		// question still appears exactly once.
		int randomRowSpot = Random.Range(0, totalQuestions);

		bool foundSillyLogic = false;
		
		bool showingSillyLogic = false;
		//loop through the questions
		for (CurrentQuestion = 0; CurrentQuestion < totalQuestions; CurrentQuestion++)
		{
			FallacyData.QuestionData curSet;

			showingSillyLogic = false;

			if (CurrentQuestion == randomRowSpot) {
				//choose random stupid question
				curSet = FallacyData.instance.Sillies[Random.Range(0, FallacyData.instance.Sillies.Length)];

				
				foundSillyLogic = true;
				showingSillyLogic = true;
			} else if (foundSillyLogic) {
				//add this if silliness was recorded earlier
				curSet = curQuiz.Questions[CurrentQuestion - 1];
			} else {
				curSet = curQuiz.Questions[CurrentQuestion];
			}

			//display next question
			questionDisplay.Text = curSet.Question;
			
			string[] randomSetOfChoices = curSet.RandomSetOfChoices;
			
			//reset the choice buttons
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].Text = FallacyData.instance.FindDisplayName(randomSetOfChoices[i]);
			}
			
			// Reset before awaitingInput is raised, so a ChoseAnswer from the last round can't
			// finish this one at once.
			inputResult = PlayerInputResult.Incomplete;
			
			//wait for player to choose answer
			awaitingInput = true;

			//find correct answer number
			//go through each button to see if its data matches the question data
			for (int i = 0; i < 4; i++) {
				if (curSet.Answer == randomSetOfChoices[i]) {
					correctAnswer = i;
				}
			}

			if (showingSillyLogic) {
				whaleThing.Play();
				whaleThing.gameObject.SendMessage("Fly", true);
				whaleIn = true;
				
			}
			
			while (inputResult == PlayerInputResult.Incomplete)
			{
				yield return 0;
			}

			//play input results
			switch (inputResult) {
			
			case PlayerInputResult.Success:
				//INPUT SUCCESS
				if (!showingSillyLogic) {
					correctAnswers++;
					ScoreManager.instance.Score += 10000;
					GUITextHighlight.Highlight(ScoreManager.instance.scoreTextObject, 1.5f);
				}

				PlayCheer();
				
				yield return new WaitForSeconds(0.2f);

				GUITextHighlight.Highlight(questionTextObject, 2.5f);

				yield return StartCoroutine("PlayCustom", "Good Move");
				break;
			case PlayerInputResult.Wrong:
				//INPUT FAIL
				PlayAww();

				GUITextHighlight.Highlight(questionTextObject, 2.5f);

				yield return StartCoroutine("PlayCustom", "Bad Move");
				
				break;
			default:
				break;
			}

			if(showingSillyLogic) {
				yield return new WaitForSeconds(0.1f);

				whaleThing.gameObject.SendMessage("Fly", false);
				whaleIn = false;
			}
		}
		
		//set to the last question since it went over to "cap" the game
		CurrentQuestion = totalQuestions - 1;
		
		CharacterManager.instance.silliesOn = true;
		StateManager.instance.State = States.Won;
		FallacyUIManager.instance.CloseDialogsForEndGame();

		AudioManager.instance.PlayTitleMusic(0.1f);
		
		fireworksContainer.SendMessage("Toggle", true);
		
		FadeToNight();
		
		// The key is per game name and quiz index. Once it is set to 1 the brain bonus is never
		// given again for that quiz.
		int aced = PlayerPrefs.GetInt(GameNameManager.instance.gameName + "Quiz" + quizSelection + "Aced");

		// The loop counted the decoy. With 8 real questions totalQuestions was 9 and is now 8, so
		// 8 correct answers is an ace.
		totalQuestions--;

		// This is a near-zero non-zero default, so a quiz without a new ace still leaves a value
		// other than zero.
		lastBrainBonus = 0.00001f;

		// The bonus is given at most once per quiz, and only when every real question was answered
		// right.
		if (aced != 1 && correctAnswers >= totalQuestions) {
			lastBrainBonus = 5f;
			BrainManager.instance.BrainUsage += lastBrainBonus;
			PlayerPrefs.SetInt(GameNameManager.instance.gameName + "Quiz" + quizSelection + "Aced", 1);
		}

		// With 8 real questions, 6 correct gives 75%, which is Good, and 3 correct gives 37.5%,
		// which is Indifferent. A quiz with no questions would divide by zero here.
		float percentageCorrect = ((float)correctAnswers / (float)totalQuestions) * 100f;

		if (percentageCorrect > 70) {
			yield return StartCoroutine("PlayCustom", "End Game - Good");
		} else if (percentageCorrect <= 70 && percentageCorrect > 30) {
			yield return StartCoroutine("PlayCustom", "End Game - Indifferent");

		} else {
			yield return StartCoroutine("PlayCustom", "End Game - Bad");
		}

		//display congratulations text
		congratulationsText.gameObject.active = true;
		
		// "Congratulations!" shows only above 5 correct answers. "Aced!" shows when every real
		// question was right.
		congratulationsText.text = ((correctAnswers <= 5) ? "" : "Congratulations!\n") + correctAnswers.ToString("N0") + ((correctAnswers == 1) ? " answer" : " answers") + " correct." + ((correctAnswers < totalQuestions) ? "" : ("\nAced!"));
		congratulationsText.gameObject.SendMessage("Fly", true);

		//play crowd cheer if all correct
		if (correctAnswers >= totalQuestions) {
			PlayCheer();
		}

		//play crowd aww if all wrong
		if (correctAnswers == 0) {
			PlayAww();
		}

		yield return new WaitForSeconds(1.2f);
		
		GUITextHighlight.Highlight(congratulationsText, 1.5f);
		
		yield return new WaitForSeconds(.4f);
		
		//wait for more clicks
		yield return StartCoroutine("DelayIntervalOrClick", 2f);
		
		//hide the congratulations
		congratulationsText.gameObject.SendMessage("Fly", false);
		
		yield return new WaitForSeconds(.5f);
		
		congratulationsText.gameObject.active = false;

		HighscoreManager.instance.AddScore();

		StateManager.instance.State = States.BetweenGames;

		FallacyUIManager.instance.StartEndGameDialog();

		//this is the start screen
		questionDisplay.Text = FallacyData.instance.IntroText;

		for (int i = 0; i < buttons.Length; i++) {
			buttons[i].Text = "";
		}
	}

	void PlayCheer()
	{
		// With a single clip the loop is skipped, and the -1 start is mapped to 0. An empty array
		// would fail on indexing.
		int nextSpot = lastCrowdCheer;

		//make sure the same sound isn't played more than once in a row
		while (nextSpot == lastCrowdCheer && crowdCheerClips.Length > 1) {
			nextSpot = Random.Range(0, crowdCheerClips.Length);
		}

		if (nextSpot == -1) {
			nextSpot = 0;
		}

		lastCrowdCheer = nextSpot;
		AudioSourcex.PlayClipAtTransform(crowdCheerClips[nextSpot], Camera.main.transform, 0.33f);
	}

	void PlayAww()
	{
		int nextSpot = lastCrowdAww;

		//make sure the same sound isn't played more than once in a row
		while (nextSpot == lastCrowdAww && crowdAwwClips.Length > 1) {
			nextSpot = Random.Range(0, crowdAwwClips.Length);
		}

		if (nextSpot == -1) {
			nextSpot = 0;
		}

		lastCrowdAww = nextSpot;
		AudioSourcex.PlayClipAtTransform(crowdAwwClips[nextSpot], Camera.main.transform, 0.33f);
	}
}
