using UnityEngine;
using System.Collections;

/// <summary>
/// Runs Reaction's exit, options, new-game and end-game dialogs. Each dialog saves the current state
/// when it opens and puts it back when it closes.
/// </summary>
public class ReactionUIManager : MonoBehaviour
{
	// singleton
	private static ReactionUIManager s_Instance;
	public static ReactionUIManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(ReactionUIManager)) as ReactionUIManager;
				if (s_Instance == null)
				{
					Debug.Log("Error: There needs to be exactly one ReactionUIManager in the scene.");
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
	private States exitSavedStateBeforeDialog;

	// sub-object
	public DialogBoxHandler optionsDialogBox;
	public GUIText soundVolumeText;
	public GUIText musicVolumeText;
	public ToggleButton fullScreenCheckbox;
	private Options savedOptions;
	/// <summary>
	/// Snapshot of the settings taken when the options dialog opens. Only fullScreen waits for
	/// confirm; the volume buttons change AudioManager at once.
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
	public GUIText courseNameText;
	public GUIText courseDescriptionText;
	public GUIText personalBestText;
	private States newGameSavedStateBeforeDialog;

	/// <summary>
	/// The course picked in the dialog; it starts at the saved CourseSelection and is handed to the
	/// manager only on confirm.
	/// </summary>
	public class NewGame
	{
		public bool canQuit;
		public int courseSelection;

		public NewGame()
		{
			// Clamped so a saved selection past the last course (Win stores course 0 + 1) stays valid.
			courseSelection = Mathf.Clamp(PlayerPrefs.GetInt(GameNameManager.instance.gameName + "CourseSelection"), 0, ReactionLevelManager.instance.NumberOfCourses - 1);
		}

		public void Activate()
		{
			ReactionManager.instance.courseSelection = courseSelection;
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
		savedOptions = new Options();
		optionsSavedStateBeforeDialog = StateManager.instance.State;
		StateManager.instance.State = States.DialogBox;
		optionsDialogBox.SetActive(true);
		UpdateOptionsJunk();
	}

	void UpdateOptionsJunk ()
	{
		OptionsUpdateAudioTexts();
		fullScreenCheckbox.selected = savedOptions.fullScreen;
		fullScreenCheckbox.UpdateAppearance();
	}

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
		// Volumes are stored in tens of percent, so 7 shows as "70%".
		musicVolumeText.text = "Music Volume: " + (AudioManager.instance.MusicVolumeInt * 10) + "%";
		soundVolumeText.text = "Sound Volume: " + (AudioManager.instance.SoundVolumeInt * 10) + "%";
	}

	void OptionsUseFullScreenPressed ()
	{
		savedOptions.fullScreen = !savedOptions.fullScreen;
	}

	public void StartNewGameDialog (bool canQuit)
	{
		newGameSavedStateBeforeDialog = StateManager.instance.State;
		StateManager.instance.State = States.NewGameDialog;
		newGameDialog.SetActive(true);
		// With canQuit the cancel button is labelled quit and exits the application.
		quitText.active = canQuit;
		cancelText.active = !canQuit;

		newGamePreferences = new NewGame();
		newGamePreferences.canQuit = canQuit;

		UpdateNewGameText();
	}

	public void StartNewGameDialog ()
	{
		StartNewGameDialog(false);
	}

	void NewGameCancelPressed ()
	{
		StateManager.instance.State = newGameSavedStateBeforeDialog;
		newGameDialog.SetActive(false);
		if (newGamePreferences.canQuit)
		{
			Application.Quit();
		}
	}

	void NewGameConfirmPressed ()
	{
		StateManager.instance.State = States.BlockingAnimation;
		newGameDialog.SetActive(false);
		newGamePreferences.Activate();
		// Floats the old board away, if any, then plays the new-game animation, which starts the
		// game. Started by name on the manager, as FloatAwayBoard stops its coroutines by name.
		ReactionManager.instance.StartCoroutine("DisposeCurrentGame");
	}

	void NewGameNextCoursePressed ()
	{
		newGamePreferences.courseSelection = (newGamePreferences.courseSelection + 1) % ReactionLevelManager.instance.NumberOfCourses;
		UpdateNewGameText();
	}

	void NewGamePreviousCoursePressed ()
	{
		newGamePreferences.courseSelection = (newGamePreferences.courseSelection + ReactionLevelManager.instance.NumberOfCourses - 1) % ReactionLevelManager.instance.NumberOfCourses;
		UpdateNewGameText();
	}

	void UpdateNewGameText ()
	{
		ReactionLevelManager.Course course = ReactionLevelManager.instance.GetCourse(newGamePreferences.courseSelection);
		courseNameText.text = course.name;
		courseDescriptionText.text = course.description;
		// ReactionManager.Win keeps the fewest total shots per course name; 0 means none kept yet.
		int personalBest = PlayerPrefs.GetInt(GameNameManager.instance.gameName + "PersonalBest" + course.name, 0);
		personalBestText.text = "Personal Best: " + (personalBest == 0 ? "None Yet!" : personalBest.ToString("N0") + " Shots");
	}

	public void StartEndGameDialog ()
	{
		endGameSavedStateBeforeDialog = StateManager.instance.State;
		StateManager.instance.State = States.EndGameDialog;
		endGameDialog.SetActive(true);

		// The send-to-a-friend control stays visible only on OS X editor and player builds.
		if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.OSXPlayer && Application.platform != RuntimePlatform.OSXDashboardPlayer && Application.platform != RuntimePlatform.OSXWebPlayer)
		{
			endGameSendToAFriend.SetActiveRecursively(false);
		}

		ReactionManager manager = ReactionManager.instance;

		stats.text = "Total Shots: " + manager.TotalShots.ToString("N0") + " (Par " + manager.course.coursePar.ToString("N0") + ")"
			+ "\nEagles: " + manager.eagles.ToString("N0")
			+ "\nBirdies: " + manager.birdies.ToString("N0")
			+ "\nPars: " + manager.pars.ToString("N0");

		float bonus = manager.lastBrainBonus;
		brainUsage.text = "Brain Usage: " + (bonus > 0 ? "+" : "-") + Mathf.Abs(bonus).ToString("N1") + "%";

		finalScore.text = "Final Score: " + manager.lastScore.ToString("N0");

		// Best minus last score, both written by HighscoreManager.AddScore just before this dialog.
		if (PlayerPrefs.GetInt(GameNameManager.instance.gameName + "WasBestScore") == 1)
		{
			newPersonalBest.text = "New Personal Best!";
		}
		else
		{
			newPersonalBest.text = "Only "
				+ (PlayerPrefs.GetInt(GameNameManager.instance.gameName + "BestScore")
				   - PlayerPrefs.GetInt(GameNameManager.instance.gameName + "LastScore")).ToString("N0")
				+ " points\nfrom personal best!";
		}

		// Started by name so that StopCoroutine with the same string can end it.
		StartCoroutine("HighlightEndGameDialog");
	}

	IEnumerator HighlightEndGameDialog ()
	{
		while (true)
		{
			yield return new WaitForSeconds(1.0f);

			GUITextHighlight.Highlight(newPersonalBest, 2.0f);

			yield return new WaitForSeconds(0.33f);

			GUITextHighlight.Highlight(finalScore, 1.33f);

			yield return new WaitForSeconds(0.33f);

			GUITextHighlight.Highlight(brainUsage, 2.0f);

			yield return new WaitForSeconds(1.0f);
		}
	}

	IEnumerator EndDialogConfirm ()
	{
		StopCoroutine("HighlightEndGameDialog");
		endGameDialog.SetActive(false);
		yield return new WaitForSeconds(0.2f);
		StateManager.instance.State = endGameSavedStateBeforeDialog;
	}

	void EndDialogCancel ()
	{
		StopCoroutine("HighlightEndGameDialog");
		Application.Quit();
	}

	/// <summary>
	/// Closes whichever dialogs are open, each through its own cancel or confirm path.
	/// </summary>
	public void CloseDialogsForEndGame ()
	{
		if (newGameDialog.Active)
		{
			// Closing for the end of a game is no quit, whichever mode the dialog opened in.
			newGamePreferences.canQuit = false;
			NewGameCancelPressed();
		}

		if (optionsDialogBox.Active)
		{
			OptionsDialogCancel();
		}

		if (endGameDialog.Active)
		{
			StartCoroutine(EndDialogConfirm());
		}
	}
}
