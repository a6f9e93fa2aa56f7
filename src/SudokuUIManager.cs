/*
 * Drives Sudoku's exit, options, new-game and end-of-game dialogs and the hint button. Opening a
 * dialog stores StateManager's state in that dialog's own field and switches to a dialog state,
 * which changes which state-bound buttons are live. Closing puts the stored state back, except
 * where the application quits or a new game starts. Option and new-game choices sit in a pending
 * object built on each opening and apply only on Confirm; volume steps are the exception and apply
 * at once.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Runs Sudoku's exit, options, new-game and end-game dialogs and its hint button. Each dialog
/// saves the current state when it opens and puts it back when it closes.
/// </summary>
public class SudokuUIManager : MonoBehaviour {
	
	private static SudokuUIManager s_Instance = null;
	
	public static SudokuUIManager instance {
		get {
			// OnEnable fills the cache and OnDisable clears it. Only with nothing cached is the
			// scene searched, and if it holds no SudokuUIManager the message is logged and null
			// goes back to the caller.
			if( s_Instance == null ) {
				s_Instance = FindObjectOfType(typeof(SudokuUIManager)) as SudokuUIManager;
				
				if( s_Instance == null ) {
					Debug.Log( "Error: There needs to be exactly one SudokuUIManager in the scene." );
				}
			}
	
			return s_Instance;
		}
	}
	
	void OnDisable() {
	    s_Instance = null;
	}
	
	void OnEnable() {
	    s_Instance = this;
	}
	
	/// <summary>
	/// While SudokuBoardDisplay.allowHints is false a press does nothing; otherwise SudokuManager
	/// runs PerformHintEffect, a method found by name.
	/// </summary>
	void HintButtonPressed() {
		if(SudokuBoardDisplay.allowHints) {
			SudokuManager.instance.SendMessage("PerformHintEffect");
		}
	}
	
	public DialogBoxHandler exitDialogBox;
		
	private States exitSavedStateBeforeDialog;
	
	/// <summary>
	/// The state is read before it is set to DialogBox; the other way round, Cancel would restore
	/// DialogBox and the game would stay in the dialog state. Only this dialog pauses the game.
	/// </summary>
	void ExitButtonPressed() {
		exitSavedStateBeforeDialog = StateManager.instance.State;
		PauseManager.instance.SetPaused(true, false);
		StateManager.instance.State = States.DialogBox;
		exitDialogBox.SetActive(true);
	}
	
	void ExitDialogCancel() {
		exitDialogBox.SetActive(false);
		PauseManager.instance.SetPaused(false, false);
		StateManager.instance.State = exitSavedStateBeforeDialog;
	}
	
	void ExitDialogConfirm() {
		exitDialogBox.SetActive(false);
		Application.Quit();
	}

	//
	// Options stuff
	//
	
	public class Options {
		public float soundVolume;
		public float musicVolume;
		public bool fullScreen;
		public Options() {
			soundVolume = AudioManager.instance.SoundVolume;
			musicVolume = AudioManager.instance.MusicVolume;
			fullScreen = Screen.fullScreen;
		}
		/// <summary>
		/// Applies only the full-screen choice. The volumes were already set on AudioManager as
		/// they were stepped.
		/// </summary>
		public void Activate() {
			Screen.fullScreen = fullScreen;
		}
	}
	
	public DialogBoxHandler optionsDialogBox;
	
	public GUIText soundVolumeText;
	public GUIText musicVolumeText;
	
	public ToggleButton fullScreenCheckbox;
	
	private Options savedOptions;
	private States optionsSavedStateBeforeDialog;
	
	void OptionsButtonPressed() {
		savedOptions = new Options();
		optionsSavedStateBeforeDialog = StateManager.instance.State;
		StateManager.instance.State =  States.DialogBox;
		optionsDialogBox.SetActive(true);
		OptionsUpdateAudioTexts();
		fullScreenCheckbox.selected = savedOptions.fullScreen;
		fullScreenCheckbox.UpdateAppearance();
	}
	
	/// <summary>
	/// The pending Options are dropped unapplied, so a toggled full-screen choice is lost, while
	/// volume steps made in the dialog stay in effect. The next opening builds a fresh snapshot.
	/// </summary>
	void OptionsDialogCancel() {
		optionsDialogBox.SetActive(false);
		StateManager.instance.State = optionsSavedStateBeforeDialog;
	}
	
	void OptionsDialogConfirm() {
		savedOptions.Activate();
		optionsDialogBox.SetActive(false);
		StateManager.instance.State = optionsSavedStateBeforeDialog;
	}
	
	void OptionsSendToFriendPressed() {
	}
	
	void OptionsMusicDecrease() {
		AudioManager.instance.MusicVolumeInt--;
		OptionsUpdateAudioTexts();
	}
	void OptionsMusicIncrease() {
		AudioManager.instance.MusicVolumeInt++;
		OptionsUpdateAudioTexts();
	}
	void OptionsSoundDecrease() {
		AudioManager.instance.SoundVolumeInt--;
		OptionsUpdateAudioTexts();
	}
	void OptionsSoundIncrease() {
		AudioManager.instance.SoundVolumeInt++;
		OptionsUpdateAudioTexts();
	}
	
	/// <summary>
	/// Each integer step is ten percent: a MusicVolumeInt of 7 shows as "Music Volume: 70%".
	/// </summary>
	void OptionsUpdateAudioTexts() {
		musicVolumeText.text = "Music Volume: " + (AudioManager.instance.MusicVolumeInt * 10) + "%";
		soundVolumeText.text = "Sound Volume: " + (AudioManager.instance.SoundVolumeInt * 10) + "%";
	}
	
	/// <summary>
	/// Flips only the pending value; the screen changes on Confirm. The checkbox, a ToggleButton,
	/// flips its own look before sending its message, so look and value agree only because both
	/// start from the snapshot.
	/// </summary>
	void OptionsUseFullScreenPressed() {
		savedOptions.fullScreen = !savedOptions.fullScreen;
	}

	//
	// Begin NewGame Stuff
	//
	
	/// <summary>
	/// The dialog's pending choices, read from the Sudoku prefs. Activate writes them back and
	/// tells SudokuManager whether to continue the saved game.
	/// </summary>
	public class NewGame {
		public bool canQuit;
		/// <summary>
		/// These initializers read SudokuBoardDisplay's current settings whenever a NewGame is
		/// built, so each opening starts from the live settings, with continueGame off.
		/// </summary>
		public SudokuBoard.Difficulty difficulty = SudokuBoardDisplay.Difficulty;
		public bool highlightGuides = SudokuBoardDisplay.HighlightGuides;
		public bool showErrors = SudokuBoardDisplay.ShowErrors;
		public bool autoMark = SudokuBoardDisplay.AutoMark;
		public bool allowHints = SudokuBoardDisplay.AllowHints;
		public bool continueGame = false;
		public void Activate() {
			SudokuBoardDisplay.Difficulty = difficulty;
			SudokuBoardDisplay.HighlightGuides = highlightGuides;
			SudokuBoardDisplay.ShowErrors = showErrors;
			SudokuBoardDisplay.AutoMark = autoMark;
			SudokuBoardDisplay.AllowHints = allowHints;
			SudokuManager.instance.continueGame = continueGame;
		}
	}
	
	public DialogBoxHandler newGameDialog;
	
	public GameObject quitText;
	public GameObject cancelText;
	
	public GUIText difficultyText;
	public ToggleButton highlightGuidesCheckbox;
	public ToggleButton showErrorsCheckbox;
	public ToggleButton autoMarkCheckbox;
	public ToggleButton allowHintsCheckbox;
	public ToggleButton continueGameCheckbox;
	
	private States newGameSavedStateBeforeDialog;
	
	public NewGame newGamePreferences;
			
	public void StartNewGameDialog (bool canQuit) {
		newGameSavedStateBeforeDialog = StateManager.instance.State;
		StateManager.instance.State =  States.NewGameDialog;
		newGameDialog.SetActive(true);
		quitText.active = canQuit;
		cancelText.active = !canQuit;
		newGamePreferences = new NewGame();
		newGamePreferences.canQuit = canQuit;
		UpdateNewGameJunk();
	}
	public void StartNewGameDialog () {
		StartNewGameDialog(false);
	}
	
	void UpdateNewGameJunk() {
		difficultyText.text = "Difficulty: " + newGamePreferences.difficulty;
		UpdateCheckbox(highlightGuidesCheckbox, newGamePreferences.highlightGuides);
		UpdateCheckbox(showErrorsCheckbox, newGamePreferences.showErrors);
		UpdateCheckbox(autoMarkCheckbox, newGamePreferences.autoMark);
		UpdateCheckbox(allowHintsCheckbox, newGamePreferences.allowHints);
		UpdateCheckbox(continueGameCheckbox, newGamePreferences.continueGame);
	}
	
	void UpdateCheckbox(ToggleButton checkbox, bool selected) {
		checkbox.selected = selected;
		checkbox.UpdateAppearance();
	}
	
	void NewGameNextDifficultyPressed() {
		// Wraps around, so the last difficulty moves to EASY.
		int count = System.Enum.GetValues(typeof(SudokuBoard.Difficulty)).Length;
		newGamePreferences.difficulty = (SudokuBoard.Difficulty)(((int)newGamePreferences.difficulty + 1) % count);
		UpdateNewGameJunk();
	}
	
	void NewGamePreviousDifficultyPressed() {
		int count = System.Enum.GetValues(typeof(SudokuBoard.Difficulty)).Length;
		// Adding count before subtracting keeps the left operand non-negative, because C#'s %
		// keeps the sign. From EASY, (0+3-1)%3 = 2 gives HARD, where (0-1)%3 would give -1, which
		// is no Difficulty.
		newGamePreferences.difficulty = (SudokuBoard.Difficulty)(((int)newGamePreferences.difficulty + count - 1) % count);
		UpdateNewGameJunk();
	}
	
	void NewGameHighlightGuidesPressed() {
		newGamePreferences.highlightGuides = !newGamePreferences.highlightGuides;
		UpdateNewGameJunk();
	}
	
	void NewGameShowErrorsPressed() {
		newGamePreferences.showErrors = !newGamePreferences.showErrors;
		UpdateNewGameJunk();
	}
	
	void NewGameAutoMarkPressed() {
		newGamePreferences.autoMark = !newGamePreferences.autoMark;
		UpdateNewGameJunk();
	}
	
	void NewGameAllowHintsPressed() {
		newGamePreferences.allowHints = !newGamePreferences.allowHints;
		UpdateNewGameJunk();
	}
	
	void NewGameContinuePressed() {
		// There is only something to continue while a saved game is available.
		if(PlayerPrefs.GetInt("SudokuSavedAvailable", 0) == 1) {
			newGamePreferences.continueGame = !newGamePreferences.continueGame;
		}
		// Redrawn even when nothing changed: ToggleButton flips its own look on each click, so
		// without a saved game this puts the checkbox back to unchecked.
		UpdateNewGameJunk();
	}
	
	/// <summary>
	/// The settings stay as they were, since Activate is not called. With canQuit set, the
	/// application quits after the state is restored.
	/// </summary>
	void NewGameCancelPressed () {
		StateManager.instance.State = newGameSavedStateBeforeDialog;
		newGameDialog.SetActive(false);
		if (newGamePreferences.canQuit) {
			Application.Quit();
		}
	}
	
	/// <summary>
	/// The state becomes BlockingAnimation and the stored one is not restored. Activate runs first
	/// so that DisposeCurrentGame sees the new difficulty and continueGame; the coroutine runs on
	/// SudokuManager's object.
	/// </summary>
	void NewGameConfirmPressed () {
		StateManager.instance.State = States.BlockingAnimation;
		newGameDialog.SetActive(false);
		newGamePreferences.Activate();
		SudokuManager.instance.StartCoroutine("DisposeCurrentGame");
	}
	
	#region EndGame Stuff
		
	public GameObject endGameSendToAFriend;

	public DialogBoxHandler endGameDialog;

	public GUIText newPersonalBest;
	public GUIText brainUsage;
	public GUIText stats;
	public GUIText finalScore;
	
	private States endGameSavedStateBeforeDialog;

	public void StartEndGameDialog () {
		endGameSavedStateBeforeDialog = StateManager.instance.State;
		StateManager.instance.State =  States.EndGameDialog;
		endGameDialog.SetActive(true);
		
		if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.OSXPlayer && Application.platform != RuntimePlatform.OSXDashboardPlayer && Application.platform != RuntimePlatform.OSXWebPlayer) {
			endGameSendToAFriend.SetActiveRecursively(false);
		}
		
		stats.text = "Time: " + SudokuBoardDisplay.FormatTime(PlayerPrefs.GetFloat("SudokuLastTime", 0)) + "\nDifficulty Rating: " + PlayerPrefs.GetInt("SudokuLastDifficulty", 0);
		
		// Each win adds 0.1 to 0.15 to brain usage.
		brainUsage.text = "Brain Usage: +" + PlayerPrefs.GetFloat("SudokuLastBrainUsage", 0).ToString("N2") + "%";
		
		finalScore.text = "Final Score: " + PlayerPrefs.GetInt("SudokuLastScore", 0).ToString("N0");
		
		// Keys take the game name as prefix. A WasBestScore of 1 shows the best-score line.
		// Otherwise the gap is BestScore minus LastScore, so 5000 and 3800 give "Only 1,200
		// points" over "from personal best!".
		string newPersonalBestScoreString = PlayerPrefs.GetInt(GameNameManager.instance.gameName + "WasBestScore", 0) == 1 ? "New Personal Best!" : System.String.Format("Only {0:N0} points\nfrom personal best!", PlayerPrefs.GetInt(GameNameManager.instance.gameName + "BestScore") - PlayerPrefs.GetInt(GameNameManager.instance.gameName + "LastScore"));
		newPersonalBest.text = newPersonalBestScoreString;
		
		// Started by name so that StopCoroutine with the same name can end it; a coroutine started
		// from an IEnumerator is not stopped that way.
		StartCoroutine("HighlightEndGameDialog");
	}
	
	/// <summary>
	/// Loops until stopped. After 1 s it highlights the best line for 2 s, 0.33 s later the score
	/// for 1.33 s, and 0.33 s later brain usage for 2 s, then it waits 1 s. Each round takes 2.66
	/// s, and the next round begins while brain usage still glows.
	/// </summary>
	IEnumerator HighlightEndGameDialog() {
		while (true) {
			yield return new WaitForSeconds(1.0f);
			
			GUITextHighlight.Highlight(newPersonalBest, 2.0f);
			yield return new WaitForSeconds(0.33f);
			
			GUITextHighlight.Highlight(finalScore, 1.33f);
			yield return new WaitForSeconds(0.33f);

			GUITextHighlight.Highlight(brainUsage, 2.0f);
			yield return new WaitForSeconds(1.0f);
		}
	}
	
	/// <summary>
	/// The stored state comes back only 0.2 s after the dialog hides; until then the state is still
	/// EndGameDialog.
	/// </summary>
	IEnumerator EndDialogConfirm () {
		StopCoroutine("HighlightEndGameDialog");
		endGameDialog.SetActive(false);
		yield return new WaitForSeconds(0.2f);
		StateManager.instance.State = endGameSavedStateBeforeDialog;
	}
	
	void EndDialogCancel () {
		StopCoroutine("HighlightEndGameDialog");
		Application.Quit();
	}
	
	#endregion EndGame Stuff

	/// <summary>
	/// Closes whichever dialogs are open.
	/// </summary>
	public void CloseDialogsForEndGame () {
		if (newGameDialog.Active) {
			// Closing for the end of a game is no quit, whichever mode the dialog opened in.
			newGamePreferences.canQuit = false;
			NewGameCancelPressed();
		}
		if (optionsDialogBox.Active) {
			OptionsDialogCancel();
		}
		// This close runs as a coroutine, so its stored state is put back 0.2 s after this method
		// returns and overrides any state restored above.
		if (endGameDialog.Active) {
			StartCoroutine(EndDialogConfirm());
		}
	}

}
