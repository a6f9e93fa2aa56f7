/*
 * Runs the game's modal dialogs (exit, options, new game, end of game) from button callbacks.
 * Opening a dialog saves the current StateManager state, switches to a dialog state and shows a
 * DialogBoxHandler; closing it restores that state or replaces it. A static instance lets other
 * scripts open dialogs, and CloseDialogsForEndGame sends any open dialog through its own close
 * path. Each close handler relies on its matching open method having run first.
 */
using UnityEngine;
using System.Collections;

public class EchoUIManager : MonoBehaviour {
	
	private static EchoUIManager s_Instance = null;
	
	//
	// Singleton Access
	//
	// any script can access this object through "EchoUIManager.instance" instead of finding the
	// game object via the hierarchy
	
	public static EchoUIManager instance {
		// Falls back to a scene search when no enabled instance has registered; if none is found
		// it logs and returns null, so callers get null rather than an exception.
		get {
			if( s_Instance == null ) {
				// search for instance in case one hasn't been created
				s_Instance = FindObjectOfType(typeof(EchoUIManager)) as EchoUIManager;
				
				// handle not having an instance in the scene
				if( s_Instance == null ) {
					Debug.Log( "Error: There needs to be exactly one EchoUIManager in the scene." );
				}
			}
	
			return s_Instance;
		}
	}
	//
	// End Singleton Access
	//
	void OnDisable() {
	    // Clearing on disable stops a disabled manager from being returned; the next access
	    // searches the scene again.
	    s_Instance = null;
	}
	
	void OnEnable() {
	    s_Instance = this;
	}	
	
	public DialogBoxHandler exitDialogBox;
		
	/// <summary>
	/// State to go back to when the exit dialog is cancelled; Confirm quits and never reads it.
	/// </summary>
	private States exitSavedStateBeforeDialog;
	
	/// <summary>
	/// Pauses as well as switching to DialogBox, while the options dialog only changes state.
	/// </summary>
	void ExitButtonPressed() {
		exitSavedStateBeforeDialog = StateManager.instance.State;
		PauseManager.instance.SetPaused(true, false);
		StateManager.instance.State = States.DialogBox;
		exitDialogBox.SetActive(true);
	}
	
	/// <summary>
	/// Undoes ExitButtonPressed step by step and restores the state saved there.
	/// </summary>
	void ExitDialogCancel() {
		exitDialogBox.SetActive(false);
		PauseManager.instance.SetPaused(false, false);
		StateManager.instance.State = exitSavedStateBeforeDialog;
	}
	
	void ExitDialogConfirm() {
		exitDialogBox.SetActive(false);
		// just quit...no need to PauseManager.instance.SetPaused(false) and StateManager.instance.State = States.Playing;
		// we don't care about the next few nanoseconds
		Application.Quit();
	}

	//
	// Options stuff
	//
	
	public class Options {
		public float soundVolume;
		public float musicVolume;
		public bool fullScreen;
		/// <summary>
		/// Snapshots the current volumes and full-screen flag; Activate applies only fullScreen, so
		/// the volume fields are just a record.
		/// </summary>
		public Options() {
			soundVolume = AudioManager.instance.SoundVolume;
			musicVolume = AudioManager.instance.MusicVolume;
			fullScreen = Screen.fullScreen;
		}
		public void Activate() {
			Screen.fullScreen = fullScreen;
		}
	}
	
	public DialogBoxHandler optionsDialogBox;
	
	public GUIText soundVolumeText;
	public GUIText musicVolumeText;
	
	public ToggleButton fullScreenCheckbox;
	
	/// <summary>
	/// Built fresh by each OptionsButtonPressed; the full-screen toggle edits it and Confirm
	/// applies it, while Cancel drops it.
	/// </summary>
	private Options savedOptions;
	private States optionsSavedStateBeforeDialog;
	
	void OptionsButtonPressed() {
		savedOptions = new Options();
		optionsSavedStateBeforeDialog = StateManager.instance.State;
		StateManager.instance.State =  States.DialogBox;
		optionsDialogBox.SetActive(true);
		UpdateOptionsJunk();
	}
	
	/// <summary>
	/// Syncs the labels and the checkbox with savedOptions, so savedOptions must be set first, as
	/// OptionsButtonPressed does.
	/// </summary>
	void UpdateOptionsJunk() {
		OptionsUpdateAudioTexts();
		fullScreenCheckbox.selected = savedOptions.fullScreen;
		fullScreenCheckbox.UpdateAppearance();
	}
	
	/// <summary>
	/// Drops the pending full-screen choice; volume changes were written to AudioManager when
	/// pressed and stay in effect.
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
	
	/// <summary>
	/// Volumes are integer steps on AudioManager; each button moves one step and then refreshes
	/// both labels.
	/// </summary>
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
	/// Each step shows as ten percent, so a MusicVolumeInt of 7 reads "Music Volume: 70%".
	/// </summary>
	void OptionsUpdateAudioTexts() {
		musicVolumeText.text = "Music Volume: " + (AudioManager.instance.MusicVolumeInt * 10) + "%";
		soundVolumeText.text = "Sound Volume: " + (AudioManager.instance.SoundVolumeInt * 10) + "%";
	}
	
	/// <summary>
	/// Only flips the pending value; the screen changes when OptionsDialogConfirm calls Activate.
	/// </summary>
	void OptionsUseFullScreenPressed() {
		savedOptions.fullScreen = !savedOptions.fullScreen;
	}

	//
	// End Options Stuff
	//
	
	//
	// Begin NewGame Stuff
	//
	
	public class NewGame {
		public bool canQuit;
		public NewGame() {
		}
		public void Activate() {
		}
	}
	
	public DialogBoxHandler newGameDialog;
	
	public GameObject quitText;
	public GameObject cancelText;
	
	private States newGameSavedStateBeforeDialog;
		
	public Transform graphContainer;
	public Transform graphPrefab;
	
	public NewGame newGamePreferences;
			
	/// <summary>
	/// With canQuit true the negative button is labelled quit and cancelling ends the application;
	/// otherwise it is labelled cancel and returns to the saved state. Attract mode stops before
	/// the state is saved.
	/// </summary>
	public void StartNewGameDialog (bool canQuit) {
		EchoManager.instance.StopAttract();
		newGameSavedStateBeforeDialog = StateManager.instance.State;
		StateManager.instance.State =  States.NewGameDialog;
		newGameDialog.SetActive(true);
		quitText.active = canQuit;
		cancelText.active = !canQuit;
		newGamePreferences = new NewGame();
		newGamePreferences.canQuit = canQuit;
		// Destroy is deferred to the end of the frame, so removing children here does not disturb
		// the loop, and one fresh graph remains afterwards.
		foreach (Transform graph in graphContainer) {
			Destroy(graph.gameObject);
		}
		Transform newGraph = Instantiate(graphPrefab, graphContainer.position, graphContainer.rotation) as Transform;
		newGraph.parent = graphContainer;
		// Set after parenting, because assigning parent keeps the world scale and would otherwise
		// change the local scale.
		newGraph.localScale = Vector3.one;
	}
	public void StartNewGameDialog () {
		StartNewGameDialog(false);
	}
	
	/// <summary>
	/// Restores the state first, so the BetweenGames check sees the state from before the dialog
	/// opened; reading newGamePreferences requires that StartNewGameDialog ran.
	/// </summary>
	void NewGameCancelPressed () {
		StateManager.instance.State = newGameSavedStateBeforeDialog;
		if (StateManager.instance.State == States.BetweenGames) {
			EchoManager.instance.StartAttract();
		}
		newGameDialog.SetActive(false);
		if (newGamePreferences.canQuit) {
			Application.Quit();
		}
	}
	
	/// <summary>
	/// Does not restore the saved state; it moves on to BlockingAnimation instead.
	/// </summary>
	void NewGameConfirmPressed () {
		StateManager.instance.State = States.BlockingAnimation;
		newGameDialog.SetActive(false);
		newGamePreferences.Activate();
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
		
		// unless running on a Mac, disable the Send To A Friend button
		if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.OSXPlayer && Application.platform != RuntimePlatform.OSXDashboardPlayer && Application.platform != RuntimePlatform.OSXWebPlayer) {
			endGameSendToAFriend.SetActiveRecursively(false);
		}
		
		stats.text = "Total Notes Echoed: " + EchoManager.instance.NotesTotal.ToString("N0") + "\nMix'ems: " + EchoManager.instance.MixEmsTotal.ToString("N0") + "\nReversals: " + EchoManager.instance.ReversalsTotal.ToString("N0");
		
		float bonus = EchoManager.instance.lastBrainBonus;
		// The sign comes from the comparison and the size from Mathf.Abs, so -3.5 shows "Brain
		// Usage: -3.5%" and 0 shows "-0.0%".
		brainUsage.text = System.String.Format("Brain Usage: {0}{1:N1}%", bonus > 0 ? "+" : "-", Mathf.Abs(bonus));
		
		finalScore.text = "Final Score: " + ScoreManager.instance.Score.ToString("N0");
		
		// Keys are prefixed with the game name. When WasBestScore is 1 the line reports a new
		// best; otherwise it shows BestScore minus LastScore, so 12000 and 9500 give "Only 2,500
		// points" with culture-specific group separators.
		string newPersonalBestScoreString = PlayerPrefs.GetInt(GameNameManager.instance.gameName + "WasBestScore", 0) == 1 ? System.String.Format("New Personal Best!") : System.String.Format("Only {0:N0} points\nfrom personal best!", PlayerPrefs.GetInt(GameNameManager.instance.gameName + "BestScore") - PlayerPrefs.GetInt(GameNameManager.instance.gameName + "LastScore"));
		newPersonalBest.guiText.text = newPersonalBestScoreString;
		
		// Started by name so that the name-based StopCoroutine calls in both end-dialog handlers
		// can stop it.
		StartCoroutine("HighlightEndGameDialog");
	}
	
	/// <summary>
	/// Repeats until it is stopped, one cycle every 2.66 seconds: personal best, then score, then
	/// brain usage, 0.33 seconds apart.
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
	/// Runs as a coroutine; the 0.2 second wait lets the dialog close before the saved state
	/// returns and attract mode restarts.
	/// </summary>
	IEnumerator EndDialogConfirm () {
		StopCoroutine("HighlightEndGameDialog");
		endGameDialog.SetActive(false);
		yield return new WaitForSeconds(0.2f);
		StateManager.instance.State = endGameSavedStateBeforeDialog;
		EchoManager.instance.StartAttract();
	}
	
	void EndDialogCancel () {
		StopCoroutine("HighlightEndGameDialog");
		Application.Quit();
	}
	
	#endregion EndGame Stuff

	/// <summary>
	/// Sends each open dialog through its normal close path so its saved state comes back; the
	/// end-game dialog is confirmed, because its cancel handler quits.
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
		if (endGameDialog.Active) {
			StartCoroutine(EndDialogConfirm());
		}
	}

}
