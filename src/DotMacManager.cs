/*
 * Builds and publishes a personalized score page through a native plugin, only on
 * OSXDashboardPlayer or OSXWebPlayer builds; every method here does nothing on other platforms.
 * Awake reads the user's full name. EndBragPressed leaves full screen, copies the bundled page
 * folder to /tmp, has CustomizeHTML fill its placeholders from brain usage, game names and
 * PlayerPrefs scores, publishes, deletes the copy and then restores full screen through
 * OnApplicationPause.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;

public class DotMacManager : MonoBehaviour 
{
	/// <summary>
	/// Native entry points in the BBBGP library; Publish calls the initializer before each publish.
	/// </summary>
	[DllImport ("BBBGP", EntryPoint = "BGInitializeDotMac", CharSet = CharSet.Ansi)]
	private static extern void BGInitializeDotMac();
	[DllImport ("BBBGP", EntryPoint = "BGPublish", CharSet = CharSet.Ansi)]
	private static extern void BGPublish ();

	[DllImport ("BBBGP", EntryPoint = "BGFullUserName", CharSet = CharSet.Ansi)]
	private static extern string BGFullUserName ();

	private string fullName = "Unknown";
	private string firstName = "Unknown";

	// max number of recent test scores to display
	private const int maximumNumberOfScoresToDisplay = 4;	

	/// <summary>
	/// Per-score HTML fragment; for each recent score, copies get their __DATE__ and __SCORE__
	/// replaced and are joined in order.
	/// </summary>
	private string scoreEntry = "<!-- Begin Score Entry -->\n"+
						"			<div class=\"divider\"><p></p></div>\n"+
						"			<div class=\"scorelist\">\n" +
						"				<table class=\"scoretable\" border=\"0\" cellspacing=\"0\" cellpadding=\"0\">\n" +
						"					<tr>\n" +
						"						<td><p class=\"date\">__DATE__</p></td>\n" +
						"						<td><p class=\"stat\">__SCORE__</p></td>\n" +
						"					</tr>\n" +
						"				</table>\n" +
						"			</div>\n"+
						"	<!-- End Score Entry -->\n"+
						"\t\n";
		
	
	void Awake()
	{
		if (Application.platform == RuntimePlatform.OSXDashboardPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
		{	
			fullName = BGFullUserName();
			char[] spaces = {' '};
			// firstName becomes the text before the first space, e.g. the first word of a two-word
			// name; it stays Unknown on other platforms.
			string[] fullNameSplit = fullName.Split(spaces);
			if (fullNameSplit.Length > 0)
			{
				firstName = fullNameSplit[0];
			}
		}
	}
	
	public static void Publish()
	{
		if (Application.platform == RuntimePlatform.OSXDashboardPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
		{
			BGInitializeDotMac();
			BGPublish();		
		}
	}

	public IEnumerator EndBragPressed()
	{
		if (Application.platform == RuntimePlatform.OSXDashboardPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
		{
			// Full screen is left before the native call and restored afterwards.
			wasFullScreen = Screen.fullScreen;
			Screen.fullScreen = false;
			Directoryx.Copy(Application.dataPath + "/bbbrg/", "/tmp/bbbrg/");
			
			CustomizeHTML();	
			// switchBack marks a pending restore; it is checked before the coroutine starts below
			// and cleared by it, so the restore happens once.
			switchBack = true;

			
			DotMacManager.Publish();
			
			// The copy is removed as soon as Publish returns, so publishing has to be done with
			// the files by then.
			Directoryx.Delete("/tmp/bbbrg/");
			yield return new WaitForSeconds(0.25f);
			if (switchBack)
			{
				StartCoroutine("OnApplicationPause",false);
			}
		}
	}

	private IEnumerator OnApplicationPause(bool pause)
	{
		if (Application.platform == RuntimePlatform.OSXDashboardPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
		{
			yield return new WaitForSeconds(0.05f);
			if (!pause)
			{
				if (switchBack)
				{
					Screen.fullScreen = wasFullScreen;
					switchBack = false;
				}
			}

		}
	}
	
	private bool wasFullScreen = false;
	private bool switchBack = false;
	
	public void CustomizeHTML()
	{
		if (Application.platform != RuntimePlatform.OSXDashboardPlayer && Application.platform != RuntimePlatform.OSXWebPlayer)
		{
			return;
		}
		
		string html;
		
		// Open the stream and read it back.
		using (StreamReader sr = new StreamReader("/tmp/bbbrg/index.html"))
		{
			html = sr.ReadToEnd();
		} 
		
		// modify
		html = Regex.Replace(html, "__USERNAME__", firstName);
		// Brain usage is truncated to an integer and formatted with N0 group separators.
		html = Regex.Replace(html, "__BRAINUSAGE__", "Brain Usage: " + ((int)BrainManager.instance.BrainUsage).ToString("N0") + "%");

		foreach (string name in GameNameManager.instance.GameNames)
		{	
			html = Regex.Replace(html, "__" + name.ToUpper() + "HIGHSCOREDATE__", PlayerPrefs.GetString(name + "BestDate", "Never Played!"));
			html = Regex.Replace(html, "__" + name.ToUpper() + "HIGHSCORE__", PlayerPrefs.GetInt(name + "BestScore", 0).ToString("N0"));
			
			// write in the recent scores
			int scores = HighscoreManager.instance.NumberOfScores(name);
			int index = 0;
			string scoreString = "";
			// Reads from the highest stored index downward, at most four: with 6 scores, indices
			// 5, 4, 3 and 2.
			while (scores > 0 && index < maximumNumberOfScoresToDisplay)
			{
				scores --;
				int scoreValue = PlayerPrefs.GetInt(name + "Score" + scores);
				string scoreDate = PlayerPrefs.GetString(name + "Date" + scores);
				
				string thisScore = Regex.Replace(scoreEntry, "__DATE__", scoreDate);
				thisScore = Regex.Replace(thisScore, "__SCORE__", scoreValue.ToString("N0"));
				scoreString += thisScore;
				index++;
			}
			// E.g. a game named abc fills __ABCSCOREENTRIES__; with no scores it becomes empty.
			html = Regex.Replace(html, "__" + name.ToUpper() + "SCOREENTRIES__", scoreString);
		}
		
		
		
		// write back the customized file
		using (StreamWriter sw = new StreamWriter("/tmp/bbbrg/index.html"))
		{
			sw.Write(html);	
		}	
	}
}
