using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Diagnostics;
using System.Globalization;

/// <summary>
/// Scene-wide singleton for the code dialog, trial countdown and its saved state; the token fields
/// supply the pref keys, coroutine names and screen texts.
/// </summary>
public class GUIBase : MonoBehaviour
{
	static GUIBase s_Instance;
	
	public string data;

	// box
	public GUIText[] segments;
	public string[] text;
	public AudioCrumb yayCrumb;
	public AudioCrumb nayCrumb;
	public GameObject fireworks;
	States savedStateBeforeDialog;
	public DialogBoxHandler codeDialog;
	public GUIText timeLeftText;
	float timeLeft;
	public GUIText title; // code screen title
	public string token1;
	public string token2;
	public int token3;
	public string token4;
	public string token5;
	public string token6;
	public string token7;
	public string token8;
	public string token9;
	public int token10;
	public int token11;
	public string token12;
	public string token13;

	public GUIText laterText; // text in quit screen's action
	public bool reset;

	// switch back to fullscreen after opening a link in a browser
	bool wasFullScreen;
	bool switchBack; // did we open a link? (we can't use wasFullScreen because it might not be fullscreen in the first place)

	public Button codeEnterButton; // buttons active in code display
	public Button cancelButton;

	/// <summary>
	/// Lazily finds the scene object; returns null and only logs if none exists, so callers must
	/// cope with null.
	/// </summary>
	public static GUIBase instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(GUIBase)) as GUIBase;
				if (s_Instance == null)
				{
					UnityEngine.Debug.Log("Error: There needs to be exactly one " + typeof(GUIBase).ToString() + " in the scene.");
				}
			}

			return s_Instance;
		}
	}

	/// <summary>
	/// Clearing on disable and setting on enable makes instance follow whichever copy is currently
	/// enabled.
	/// </summary>
	void OnDisable()
	{
		s_Instance = null;
	}

	void OnEnable()
	{
		s_Instance = this;
	}

	// checks the structure of the code, then its checksum
	public bool Valid(string code)
	{
		// Uppercasing with a fixed culture keeps the letter checks independent of the player's
		// locale.
		code = code.ToUpper(new CultureInfo("en-US", false));

		// Expected shape is five groups of four joined by four dashes, so 5*4+4 = 24 characters.
		if(code.Length != 24) return false;
		if(code[4] != '-' || code[9] != '-' || code[14] != '-' || code[19] != '-') return false; // test structure 1
		if(code.Substring(5, 2) != "FV") return false;
		if(code.Substring(12, 2) != "GN") return false;
		if(code.Substring(20, 2) != "NZ") return false;
		int i = 0;
		for(int z = 0; z < 24; z++)
		{
			// Only A-Z counts toward the run; a dash or any other character resets the count to
			// zero.
			if(!IsAlpha(code[z])||(code[z] == '-')) {
				i = 0;
			} else {
				i++;
			}
			if(i>2) return false; // test structure 2, no more than 2 letters in a row
		}

		int checksum = 0;
		// Each character is weighted by its position, so swapping two characters changes the sum.
		for(int i2 = 0; i2 < 24; i2++) checksum+=i2*(int)code[i2];
		int test = checksum;
		// data is indexed by character code and by data.Length-i3*5-13 for i3 up to 23, so data
		// must have more entries than the largest character code used and at least 129 entries.
		for(int i3 = 0; i3 < 24; i3++) test += checksum*(int)data[(int)code[i3]] % data.Length + (int)data[data.Length-i3*5-13];

		if(test % 277 != 0) return false;
		
		return true; // passed through everything
	}

	/// <summary>
	/// Only uppercase ASCII letters; Valid uppercases first, so lowercase input still counts.
	/// </summary>
	bool IsAlpha(char c)
	{
		int b = (int)c;
		if(b>=65 && b<=90) return true;
		return false;
	}

	/// <summary>
	/// Despite the name, this accepts ASCII digits and letters of either case; it filters what can
	/// be typed.
	/// </summary>
	bool IsDigit(char c)
	{
		int b = (int)c;
		if((b>=48 && b<=57) || (b>=65 && b<=90) || (b>=97 && b<=122)) return true;
		return false;
	}

	/// <summary>
	/// Runs once per frame until the entered code passes Test, then shows success and ends.
	/// </summary>
	IEnumerator TextEntry()
	{
		int current=0;

		while(true)
		{
			// The check runs before reading this frame's keys, so a completed code is seen on the
			// next frame.
			if(Test()) { // done
				string save="";
				for (int j = 0; j < 5; j++)
					save += text[j] + (j != 4 ? "-" : "");
				
				PlayerPrefs.SetString(token5, save);
				yayCrumb.Play();
				fireworks.SendMessage("Toggle", true);

				// Stopping by name only affects coroutines started by name, as StartCodeDialog
				// does.
				StopCoroutine(token2); // stop countdown
				StopCoroutine("Highlight"); // stop updating the time left
				title.text = token6;
				timeLeftText.text = token7;
				yield return new WaitForSeconds(0.35f); // cool!
				
				GUITextHighlight.Highlight(timeLeftText, 2f);

				// After success, the enter button is reconfigured to close the dialog and cancel
				// is moved to a state it is never shown in.
				codeEnterButton.statesActiveIn[0]=States.CodeBox; // OK, great, you've solved it: you can leap back
				codeEnterButton.UpdatedGameState();
				cancelButton.statesActiveIn[0]=States.Uninitiated;
				cancelButton.UpdatedGameState();

				yield return new WaitForSeconds(5f); // but it goes off by itself after a few seconds
				
				fireworks.SendMessage("Toggle", false);
				yield break;
			}

			foreach (char c in Input.inputString) // detect typing, enter number/character
			{
				if(c == "\b"[0]) { // backspace
					// Backspace on an empty group steps back to the previous group before deleting
					// its last character.
					if(text[current].Length == 0 && current > 0) current--;
					
					if(text[current].Length > 0)
					text[current]=text[current].Substring(0, text[current].Length-1);
				}
				if (IsDigit(c)) {
					if(text[current].Length < 4) text[current] += c;
					// A full group advances to the next one; the fifth group (index 4) stays
					// current.
					if(text[current].Length >= 4 && current < 4) current++;
				}
			}
			
			segments[0].text=text[0]; // make sure it appears on screen
			segments[1].text=text[1];
			segments[2].text=text[2];
			segments[3].text=text[3];
			segments[4].text=text[4];
			
			// Cycles over 0.66 s, so the cursor shows during the second half of each cycle.
			float sineEvery = Mathf.Repeat(Time.time, 0.66f);
			if(sineEvery > 0.33f && text[current].Length < 4) // change the beat later if you want
			{
				segments[current].text += "_";
			}
			
			yield return 0;
		}
	}
	
	// checks the code currently entered
	bool Test()
	{
		string save="";
		for (int j = 0; j < 5; j++)
			save += text[j] + (j != 4 ? "-" : "");
		return Valid(save);
	}

	// updates the time left once a second
	IEnumerator Highlight()
	{
		while (true)
		{
			// Text is refreshed both before and after the wait so the label updates straight away
			// on start.
			timeLeftText.text=FormatTime(timeLeft)+token4;
			yield return new WaitForSeconds(1f);
			GUITextHighlight.Highlight(timeLeftText, 0.5f); // cool!
			timeLeftText.text=FormatTime(timeLeft)+token4;
		}
	}

	// static method to accompany this class
	public static string FormatTime(float time)
	{
		int min = 0;
		int sec = 0;
		
		while(time >= 60) { min++; time -= 60; }
		
		sec = (int)time;
		
		string r1 = ""+min;
		while(r1.Length < 2) r1 = "0"+r1;
		string r2 = ""+sec;
		while(r2.Length < 2) r2 = "0"+r2;
		string r3 = r1 + ":" + r2;
		
		return r3;
	}

	// call outside of this class for opening the visualization-needing textbox
	public void StartCodeDialog()
	{
		// Does nothing if a valid code is already saved or the dialog is already open.
		if(Valid(PlayerPrefs.GetString(token5)) || StateManager.instance.State == States.CodeBox) // done or already active
		{
			return;
		}
		
		gameObject.SendMessage("CloseDialogsForEndGame"); // uh... hide other stuff

		// Saved before switching states, so cancel and enter can restore it.
		savedStateBeforeDialog = StateManager.instance.State; // save them for later
		StateManager.instance.State = States.CodeBox; // different state
		codeDialog.SetActive(true); // show code box & trigger 'acceptable' values for buttons
		codeEnterButton.statesActiveIn[0]=States.Uninitiated; // you'll know how to revert this later & deactivate textbox
		codeEnterButton.UpdatedGameState();
		StartCoroutine("TextEntry"); // you know this
		StartCoroutine("Highlight");
		// Stopping first keeps a repeated open from running two countdowns at once.
		StopCoroutine(token2); // stop counting if we were
		StartCoroutine(token2);
	}

	/// <summary>
	/// Counts timeLeft down with real frame time; when it passes zero, stores the expired flag once
	/// and ends.
	/// </summary>
	IEnumerator Countdown()
	{
		while(true) // always! at 0 stop!
		{
			timeLeft -= Time.deltaTime;
			if(timeLeft < 0) {
				timeLeft = 0; // so we don't show -1-2-3
				PlayerPrefs.SetInt(token9, token11); // remember that the time ran out
				laterText.text=token13; // change the text on the quit screen
				yield break;
			} else {
				yield return 0;
			}
		}
	}

	void Start()
	{
		// Resumes the saved remaining time, defaulting to token3 on first run.
		timeLeft = PlayerPrefs.GetInt(token1, token3);
		
		// The timer continues only while the expired flag is still unset and the time does not
		// exceed the default; otherwise it starts at zero.
		if(PlayerPrefs.GetInt(token9, token10) == token10 && timeLeft <= token3) // continue or start
		{
			PlayerPrefs.SetInt(token9, token10); // the code will appear
		} else {
			timeLeft = 0; // doesn't appear. timeLeft = 0 != timeLeft = token3
		}
		
		StartCoroutine(token8);
	}

	IEnumerator Save()
	{
		while(true)
		{
			// Periodic save limits the time lost if the app ends without OnApplicationQuit.
			yield return new WaitForSeconds(20); // autosave every 20 seconds
			PlayerPrefs.SetInt(token1, (int)timeLeft);
		}
	}

	void OnApplicationQuit()
	{
		PlayerPrefs.SetInt(token1, (int)timeLeft); // save when we quit
	}

	/// <summary>
	/// The short wait lets the window regain focus before fullscreen is restored; the loop always
	/// exits after one pass.
	/// </summary>
	IEnumerator OnApplicationPause(bool pause)
	{
		while(true)
		{
			yield return new WaitForSeconds(0.05f);

			// switch back to fullscreen, if we're putting the game out of focus for another application
			if(!pause)
				if(switchBack) {
					Screen.fullScreen = wasFullScreen;
					switchBack = false;
				}
			yield break;
		}
	}

	// open browser (used GUI buttons as the switch)
	void VisitDralebexPressed()
	{
		// The fullscreen state is remembered so it can be restored when the app resumes.
		wasFullScreen = Screen.fullScreen;
		Screen.fullScreen = false;

		switch (Application.platform)
		{
		// On macOS the URL is passed to the open command; other platforms hand it to the shell
		// directly.
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.OSXPlayer:
			Process.Start("open", "http://games.example/");
			break;
		default: // default
			Process.Start(new ProcessStartInfo("http://games.example/") { UseShellExecute = true });
			break;
		}

		switchBack = true; // we're back!
	}

	void GUIBaseCancelPressed()
	{
		// While the quit text still equals token12, cancel only closes the dialog; once it
		// changes, cancel quits the app.
		if(laterText.text == token12) {
			StateManager.instance.State = savedStateBeforeDialog; // reset to where we came from
			codeDialog.SetActive(false); // stop these animations

			StopCoroutine("TextEntry"); // stop this
			StopCoroutine("Highlight"); // this

			nayCrumb.Play();
		} else {
			Application.Quit();
		}
	}

	void GUIBaseCodePressed()
	{
		StateManager.instance.State = savedStateBeforeDialog; // you know this too
		codeDialog.SetActive(false);
		
		StopCoroutine("TextEntry");
		StopCoroutine("Highlight");
	}
}
