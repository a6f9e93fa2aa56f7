/*
 * Keeps score history in PlayerPrefs under keys that start with the current game name. AddScore
 * updates the best score, its date and a flag that records whether this score set a new best,
 * stores the last score, and then writes the score and today's date into a numbered slot. A slot
 * that reads -1, or was never set, counts as empty. NumberOfScores counts the filled slots from 0
 * for any game name passed in.
 */
using UnityEngine;
using System;

public class HighscoreManager : MonoBehaviour
{
	static HighscoreManager s_Instance;
	
	int _numberOfSavedScores = 20;
	
	public static HighscoreManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(HighscoreManager)) as HighscoreManager;
				if (s_Instance == null)
				{
					Debug.Log("Error: There needs to be exactly one " + typeof(HighscoreManager).ToString() + " in the scene.");
				}
			}
			
			return s_Instance;
		}
	}
	
	public int numberOfSavedScores {
		get {
			return _numberOfSavedScores;
		}
	}
	
	public void AddScore(int score)
	{
		int i=0;
		String currentDate=DateTime.Now.ToShortDateString();
		
		// With the -1 default, a first-ever score of 0 still becomes the best.
		if(score > PlayerPrefs.GetInt(GameNameManager.instance.gameName+"BestScore", -1)) {
			PlayerPrefs.SetInt(GameNameManager.instance.gameName+"BestScore", score);
			PlayerPrefs.SetString(GameNameManager.instance.gameName+"BestDate", currentDate);
			PlayerPrefs.SetInt(GameNameManager.instance.gameName+"WasBestScore", 1);
		} else {
			PlayerPrefs.SetInt(GameNameManager.instance.gameName+"WasBestScore", 0);
		}
		
		PlayerPrefs.SetInt(GameNameManager.instance.gameName+"LastScore", score);
		
		bool emptyScoreSlot=false;
		// The bound is inclusive, so slots 0 to 20 are scanned; if all of them are full, i ends at
		// 21.
		while(!emptyScoreSlot && i<=numberOfSavedScores) {
			if(PlayerPrefs.GetInt(GameNameManager.instance.gameName+"Score"+i, -1)==-1) {
				emptyScoreSlot=true;
			}
			else {
				i++;
			}
		}
		
		
		// At the cap, each entry moves down one slot and the oldest is dropped. Example: with
		// slots 0 to 20 full, i goes from 21 to 20, and the new score lands in slot 20.
		if(i>=numberOfSavedScores) {
			for(int j=0;j<numberOfSavedScores;j++) {
				PlayerPrefs.SetInt(GameNameManager.instance.gameName+"Score"+j, PlayerPrefs.GetInt(GameNameManager.instance.gameName+"Score"+(j+1)));
				PlayerPrefs.SetString(GameNameManager.instance.gameName+"Date"+j, PlayerPrefs.GetString(GameNameManager.instance.gameName+"Date"+(j+1)));
			}
			i--;
		}
		
		// This increment and the i-1 below cancel out, so the score goes into slot i.
		i++;
		
		PlayerPrefs.SetInt(GameNameManager.instance.gameName+"Score"+(i-1), score);		
		PlayerPrefs.SetString(GameNameManager.instance.gameName+"Date"+(i-1), currentDate);
	}
	
	public void AddScore()
	{
		AddScore(ScoreManager.instance.Score);
	}
	
	public int NumberOfScores(string gameName) {
		bool emptyScoreSlot=false;
		int i=0;
		while(!emptyScoreSlot) {
			if(PlayerPrefs.GetInt(gameName+"Score"+i, -1)==-1) {
				emptyScoreSlot=true;
			}
			else {
				i++;
			}
		}
		return i;
	}
	
	void OnApplicationQuit()
	{
		s_Instance=null;
	}
}
