using UnityEngine;
using System.Runtime.InteropServices;
using System.Collections;
using System.Diagnostics;

/// <summary>
/// Opens the help pages: a native plugin on macOS, the bundled HTML file elsewhere.
/// </summary>
public class HelpManager : MonoBehaviour
{
	static HelpManager s_Instance;
	
	//MacOS plugin
	[DllImport ("BBBGP")]
	private static extern int BGInitializeHelp();
	
	[DllImport ("BBBGP")]
	private static extern int LoadHelpPage(string gameName);
	
	// switch back to fullscreen after opening a link in a browser
	bool wasFullScreen;
	bool switchBack; // did we open a link? (we can't use wasFullScreen because it might not be fullscreen in the first place)
	
	public static HelpManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(HelpManager)) as HelpManager;
				if (s_Instance == null)
				{
					UnityEngine.Debug.Log("Error: There needs to be exactly one " + typeof(HelpManager).ToString() + " in the scene.");
				}
			}
			
			return s_Instance;
		}
	}
	
	/// <summary>
	/// The plugin is only initialised on macOS, which is also the only place it is called.
	/// </summary>
	void Awake()
	{
		switch (Application.platform)
		{
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.OSXPlayer:
			BGInitializeHelp();
			break;
		}
		
	}
	
	void OpenHelp()
	{
		// Leaves fullscreen so the help window is visible; OnApplicationPause restores it when the
		// app resumes.
		wasFullScreen = Screen.fullScreen;
		Screen.fullScreen = false;
		switch (Application.platform)
		{
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.OSXPlayer:
			LoadHelpPage(GameNameManager.instance.fullGameName);
			break;
			
		default:
			// Points to help/index.html inside the player data folder.
			Process.Start(new ProcessStartInfo("file:///"+Application.dataPath+"/help/index.html") { UseShellExecute = true });
			break;
		}
		switchBack = true;
	}
	
	/// <summary>
	/// The short wait lets focus return before fullscreen is restored.
	/// </summary>
	IEnumerator OnApplicationPause(bool pause) {
		while(true) {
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
	
	void HelpButtonPressed() {
		OpenHelp();
	}
	
	void OnApplicationQuit()
	{
		s_Instance=null;
	}
}
