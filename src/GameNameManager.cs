/*
 * Namespaces saved settings per game: the static get and set helpers put the current gameName in
 * front of each key before calling PlayerPrefs. For example, key "Level" becomes "SudokuLevel" or
 * "EchoLevel", so games never overwrite each other's values. The instance is found in the scene on
 * first use and cached until the application quits.
 */
using UnityEngine;

public class GameNameManager : MonoBehaviour
{
	static GameNameManager s_Instance;
	
	public string gameName = "Sudoku"; // set this, it is used with the prefs system to remember parameters between games.
	
	string[] gameNames = {"Sudoku","Reaction","Remembrance","Echo","Fallacy","NovaSweeper"};
	
	public static GameNameManager instance
	{
		get
		{
			// If no object is found, only a message is logged and null is returned, so the static
			// helpers below would then throw on instance.gameName.
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(GameNameManager)) as GameNameManager;
				if (s_Instance == null)
				{
					Debug.Log("Error: There needs to be exactly one " + typeof(GameNameManager).ToString() + " in the scene.");
				}
			}
			
			return s_Instance;
		}
	}
	
	
	public string fullGameName {
		get {
			return "Big Bang " + gameName;
		}
	}
	
	public string[] GameNames {
		get {
			return gameNames;
		}
	}
	
	void OnApplicationQuit()
	{
		s_Instance=null;
	}
	
	
	
	public static string GetString(string key, string defaultUsed) {
		return PlayerPrefs.GetString(instance.gameName+key, defaultUsed);
	}
	
	public static void SetString(string key, string value) {
		PlayerPrefs.SetString(instance.gameName+key, value);
	}
	
	
	
	public static int GetInt(string key, int defaultUsed) {
		return PlayerPrefs.GetInt(instance.gameName+key, defaultUsed);
	}
	
	public static void SetInt(string key, int value) {
		PlayerPrefs.SetInt(instance.gameName+key, value);
	}
	
	
	
	public static float GetFloat(string key, float defaultUsed) {
		return PlayerPrefs.GetFloat(instance.gameName+key, defaultUsed);
	}
	
	public static void SetFloat(string key, float value) {
		PlayerPrefs.SetFloat(instance.gameName+key, value);
	}
}
