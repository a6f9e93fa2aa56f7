/*
 * Runs four modal dialogs: exit, options, new game and end game. Each opening method records
 * StateManager's current state, switches to a dialog state and shows its DialogBoxHandler, and its
 * cancel or confirm methods hide it again and restore or replace that state. The new-game dialog
 * builds a NewGame from PlayerPrefs, cycles through FallacyData quizzes and on confirm hands the
 * choice to FallacyManager. The end-game dialog fills its texts from FallacyManager, ScoreManager
 * and PlayerPrefs and runs a looping highlight coroutine until it closes. OnEnable registers the
 * static instance and OnDisable clears it.
 */
using UnityEngine;
using System.Collections;

public class FallacyUIManager : MonoBehaviour
{
	// singleton
	private static FallacyUIManager s_Instance;
	/// <summary>
	/// Returns the instance set by OnEnable, or else searches the scene for one; if none exists it
	/// logs an error and returns null.
	/// </summary>
	public static FallacyUIManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(FallacyUIManager)) as FallacyUIManager;
				if (s_Instance == null)
				{
					Debug.Log("Error: There needs to be exactly one FallacyUIManager in the scene.");
				}
			}
			return s_Instance;
		}
	}

	void OnDisable ()
	{
		s_Instance = null;
	}

	void OnEnable ()
	{
		s_Instance = this;
	}

	// sub-object
	public DialogBoxHandler exitDialogBox;
	/// <summary>
	/// State that ExitDialogCancel restores.
	/// </summary>
	private States exitSavedStateBeforeDialog;

	// sub-object
	public DialogBoxHandler optionsDialogBox;
	public GUIText soundVolumeText;
	public GUIText musicVolumeText;
	public ToggleButton fullScreenCheckbox;
	/// <summary>
	/// A new snapshot is taken each time the options dialog opens, and the checkbox toggles its
	/// fullScreen field until confirm applies it.
	/// </summary>
	private Options savedOptions;
	/// <summary>
	/// Reads the current volumes and full-screen mode when constructed. Activate applies only
	/// fullScreen, because the volume buttons write to AudioManager as soon as they are pressed.
	/// </summary>
	public class Options
	{
		public float soundVolume;
		public float musicVolume;
		public bool fullScreen;
		
		public Options()
		{
			soundVolume = AudioManager.instance.SoundVolume;
			musicVolume = AudioManager.instance.MusicVolume;
			fullScreen = Screen.fullScreen;
		}
		
		public void Activate()
		{
			Screen.fullScreen = fullScreen;
		}
	}
	private States optionsSavedStateBeforeDialog;

	// sub-object
	public DialogBoxHandler newGameDialog;
	public GameObject quitText;
	public GameObject cancelText;
	private States newGameSavedStateBeforeDialog;

	public Transform graphContainer;
	public Transform graphPrefab;
	public GUIText acedQuizzes;

	public GUIText quizSelectionText;
	public class NewGame
	{
		public bool canQuit;
		public int quizSelection;

		public NewGame()
		{
			// The stored selection is clamped to a valid quiz index, so a saved 9 with five
			// quizzes becomes 4. A missing key reads as 0.
			quizSelection = Mathf.Clamp(PlayerPrefs.GetInt(GameNameManager.instance.gameName + "QuizSelection"), 0, FallacyData.instance.Quizzes.Length - 1);
		}
		
		public void Activate()
		{
			FallacyManager.instance.QuizSelection = quizSelection;
			PlayerPrefs.SetInt(GameNameManager.instance.gameName + "QuizSelection", quizSelection);
		}
	}
	public NewGame newGamePreferences;

	public GameObject endGameSendToAFriend;

	// sub-object
	public DialogBoxHandler endGameDialog;
	public GUIText newPersonalBest;
	public GUIText brainUsage;
	public GUIText stats;
	public GUIText finalScore;
	private States endGameSavedStateBeforeDialog;
	
	void ExitButtonPressed ()
	{
		// The state is saved before it is switched to DialogBox, or else cancel would restore
		// DialogBox itself. This is the only dialog here that pauses the game.
		exitSavedStateBeforeDialog = StateManager.instance.State;
		PauseManager.instance.SetPaused(true, false);
		StateManager.instance.State = States.DialogBox;
		exitDialogBox.SetActive(true);
	}

	void ExitDialogCancel ()
	{
		exitDialogBox.SetActive(false);
		PauseManager.instance.SetPaused(false, false);
		StateManager.instance.State = exitSavedStateBeforeDialog;
	}

	void ExitDialogConfirm ()
	{
		exitDialogBox.SetActive(false);
		Application.Quit();
	}

	void OptionsButtonPressed ()
	{
		// A fresh snapshot each time, so a full-screen toggle that was left unconfirmed earlier is
		// dropped.
		savedOptions = new Options();

		optionsSavedStateBeforeDialog = StateManager.instance.State;
		StateManager.instance.State = States.DialogBox;
		optionsDialogBox.SetActive(true);
	
		UpdateOptionsJunk();
	}

	void UpdateOptionsJunk ()
	{
		OptionsUpdateAudioTexts();
		// The checkbox shows the snapshot's value, not the live screen mode.
		fullScreenCheckbox.selected = savedOptions.fullScreen;
		fullScreenCheckbox.UpdateAppearance();
	}


	/// <summary>
	/// Screen.fullScreen stays as it was, so the pending toggle is dropped. Volume changes made in
	/// the dialog have already been applied and remain.
	/// </summary>
	void OptionsDialogCancel ()
	{
		optionsDialogBox.SetActive(false);
		StateManager.instance.State = optionsSavedStateBeforeDialog;
	}

	void OptionsDialogConfirm ()
	{
		savedOptions.Activate();
		optionsDialogBox.SetActive(false);
		StateManager.instance.State = optionsSavedStateBeforeDialog;
	}

	void OptionsSendToFriendPressed ()
	{
	}

	void OptionsMusicDecrease ()
	{
		AudioManager.instance.MusicVolumeInt -= 1;
		OptionsUpdateAudioTexts();
	}

	void OptionsMusicIncrease ()
	{
		AudioManager.instance.MusicVolumeInt += 1;
		OptionsUpdateAudioTexts();
	}

	void OptionsSoundDecrease ()
	{
		AudioManager.instance.SoundVolumeInt -= 1;
		OptionsUpdateAudioTexts();
	}

	void OptionsSoundIncrease ()
	{
		AudioManager.instance.SoundVolumeInt += 1;
		OptionsUpdateAudioTexts();
	}

	void OptionsUpdateAudioTexts ()
	{
		// Volumes are stored as integer steps and shown times ten, so a MusicVolumeInt of 7 reads
		// as Music Volume: 70%.
		musicVolumeText.text = "Music Volume: " + (AudioManager.instance.MusicVolumeInt * 10) + "%";
		soundVolumeText.text = "Sound Volume: " + (AudioManager.instance.SoundVolumeInt * 10) + "%";
	}


	void OptionsUseFullScreenPressed ()
	{
		// Only the snapshot flips. The screen changes when OptionsDialogConfirm calls Activate.
		savedOptions.fullScreen = !savedOptions.fullScreen;
	}


	/// <summary>
	/// canQuit decides which of the quit or cancel labels is shown, and it is stored in
	/// newGamePreferences so that cancel quits the application.
	/// </summary>
	public void StartNewGameDialog (bool canQuit)
	{
		newGameSavedStateBeforeDialog = StateManager.instance.State;
		StateManager.instance.State = States.NewGameDialog;
		newGameDialog.SetActive(true);
		quitText.active = canQuit;
		cancelText.active = !canQuit;

		newGamePreferences = new NewGame();
		newGamePreferences.canQuit = canQuit;

		// Clears any graph left from an earlier opening so only the new one remains. Destroy takes
		// effect at the end of the frame, so removing children does not disturb this loop.
		foreach (Transform graphTransform in graphContainer)
		{
			Destroy(graphTransform.gameObject);
		}

		Transform newGraph = Instantiate(graphPrefab, graphContainer.position, graphContainer.rotation) as Transform;
		newGraph.parent = graphContainer;
		// Assigning parent keeps the world scale, so the local scale is reset to match the
		// container.
		newGraph.localScale = Vector3.one;

		UpdateNewGameText();

		UpdateAcedQuizzesText();

		FallacyManager.instance.StopAttract();
	}

	public void StartNewGameDialog ()
	{
		StartNewGameDialog(false);
	}

	void NewGameCancelPressed ()
	{
		// The state saved on opening is restored before the application quits, if canQuit is set.
		StateManager.instance.State = newGameSavedStateBeforeDialog;
		newGameDialog.SetActive(false);
		if (newGamePreferences.canQuit)
		{
			Application.Quit();
		}
	}

	void NewGameConfirmPressed ()
	{
		// Confirm does not restore the saved state. It moves to BlockingAnimation and stores the
		// chosen quiz.
		StateManager.instance.State = States.BlockingAnimation;
		newGameDialog.SetActive(false);
		newGamePreferences.Activate();
	}

	void NewGameNextQuizPressed ()
	{
		newGamePreferences.quizSelection += 1;

		// Wraps past the last quiz, so with five quizzes index 4 goes to 0.
		if (newGamePreferences.quizSelection >= FallacyData.instance.Quizzes.Length)
		{
			newGamePreferences.quizSelection = 0;
		}

		UpdateNewGameText();

	}

	void NewGamePreviousQuizPressed ()
	{
		newGamePreferences.quizSelection -= 1;

		// Wraps below zero to the last index, so with five quizzes 0 goes to 4.
		if (newGamePreferences.quizSelection < 0)
		{
			newGamePreferences.quizSelection = FallacyData.instance.Quizzes.Length - 1;
		}

		UpdateNewGameText();
	}

	/// <summary>
	/// Lists the one-based numbers of quizzes whose Aced flag in PlayerPrefs is 1, so aced indexes
	/// 0 and 2 give Quizzes Aced: 1, 3. Before the tenth entry a line break follows the comma and
	/// starts an indented second line.
	/// </summary>
	void UpdateAcedQuizzesText ()
	{
		acedQuizzes.text = "Quizzes Aced: ";
		int numberOfResults = 0;
		for (int i = 0; i < FallacyData.instance.Quizzes.Length; i++)
		{
			if (PlayerPrefs.GetInt(GameNameManager.instance.gameName + "Quiz" + i + "Aced") == 1)
			{
				if (numberOfResults != 0)
				{
					acedQuizzes.text += ", ";
				}
				if (numberOfResults == 9)
				{
					acedQuizzes.text += "\n  ";
				}
				acedQuizzes.text += (i+1).ToString("N0"); 
				numberOfResults++;
			}
		}
		
		if (numberOfResults == 0)
		{
			acedQuizzes.text = "Quizzes Aced: None Yet!";
		}		
	}
	
	void UpdateNewGameText ()
	{
		// Shows the one-based quiz number followed by its title, so index 0 shows as #1.
		quizSelectionText.text = "#" + (newGamePreferences.quizSelection + 1).ToString("N0") + ": " + FallacyData.instance.Quizzes[newGamePreferences.quizSelection].Title;
	}

	public void StartEndGameDialog ()
	{
		endGameSavedStateBeforeDialog = StateManager.instance.State;
		StateManager.instance.State = States.EndGameDialog;
		endGameDialog.SetActive(true);

		// The send-to-a-friend object is hidden on every platform except the OS X editor and OS X
		// players.
		if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.OSXPlayer && Application.platform != RuntimePlatform.OSXDashboardPlayer && Application.platform != RuntimePlatform.OSXWebPlayer)
		{
			endGameSendToAFriend.SetActiveRecursively(false);
		}

		stats.text = "Quiz Number: "
			+ (FallacyManager.instance.QuizSelection + 1) + "\n"
				+ "Correct: "
				+ FallacyManager.instance.CorrectAnswers
				+ "/" + FallacyManager.instance.TotalQuestions;

		float brain = FallacyManager.instance.lastBrainBonus;
		// The sign is chosen separately from the number, so a negative brain value shows one minus
		// sign and zero shows as "+0.0%".
		brainUsage.text = "Brain Usage: " + ((brain >= 0) ? "+" : "-") + Mathf.Abs(brain).ToString("N1") + "%";

		finalScore.text = "Final Score: " + ScoreManager.instance.Score.ToString("N0");

		string newPersonalBestText;
		// A perfect run shows Aced! whatever the stored best-score flag says.
		if (FallacyManager.instance.CorrectAnswers == FallacyManager.instance.TotalQuestions)
		{
			newPersonalBestText = "Aced!";
		}
		else
		{
			if (PlayerPrefs.GetInt(GameNameManager.instance.gameName + "WasBestScore") == 1)
			{
				newPersonalBestText = "New Personal Best!";
			}
			else
			{
				// Shows the gap between the stored best score and the last score, so a best of
				// 1200 and a last score of 900 show Only 300 points.
				newPersonalBestText = "Only "
						+ (PlayerPrefs.GetInt(GameNameManager.instance.gameName + "BestScore")
						   - PlayerPrefs.GetInt(GameNameManager.instance.gameName + "LastScore")).ToString("N0")
						+ " points\nfrom personal best!";
			}

		}
		newPersonalBest.guiText.text = newPersonalBestText;

		// Started by name so the string form of StopCoroutine in the close methods can stop it.
		StartCoroutine("HighlightEndGameDialog");

	}

	/// <summary>
	/// Loops until it is stopped, highlighting the three texts in turn. One cycle lasts 1.0 + 0.33
	/// + 0.33 + 1.0 = 2.66 seconds.
	/// </summary>
	IEnumerator HighlightEndGameDialog ()
	{
		while (true)
		{
			yield return new WaitForSeconds(1.0f);

			GUITextHighlight.Highlight (newPersonalBest, 2.0f);

			yield return new WaitForSeconds(0.33f);

			GUITextHighlight.Highlight (finalScore, 1.33f);

			yield return new WaitForSeconds(0.33f);
		
			GUITextHighlight.Highlight (brainUsage, 2.0f);

			yield return new WaitForSeconds(1.0f);
		}
	}

	IEnumerator EndDialogConfirm ()
	{
		StopCoroutine("HighlightEndGameDialog");
		endGameDialog.SetActive(false);


		// The saved state comes back 0.2 seconds after the dialog hides, so the dialog state lasts
		// a little longer.
		yield return new WaitForSeconds(0.2f);
		StateManager.instance.State = endGameSavedStateBeforeDialog;
	}

	void EndDialogCancel ()
	{
		StopCoroutine("HighlightEndGameDialog");

		Application.Quit();
	}

	public void CloseDialogsForEndGame ()
	{
		// Closes whichever dialogs are open, each through its own cancel or confirm path. A
		// new-game dialog opened with canQuit closes here without quitting.
		if (newGameDialog.Active)
		{
			newGamePreferences.canQuit = false;
			NewGameCancelPressed ();
		}

		if (optionsDialogBox.Active)
		{
			OptionsDialogCancel ();
		}

		if (endGameDialog.Active)
		{
			StartCoroutine(EndDialogConfirm ());
		}
	}
}
