/*
 * Holds one score for the scene and mirrors every assignment into a GUIText. The manager is
 * reached through a lazily cached scene singleton.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    private static ScoreManager s_Instance;

    public static ScoreManager instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(ScoreManager)) as ScoreManager ;
                if (s_Instance == null)
                {
                    Debug.Log("Error: There needs to be exactly one ScoreManager in the scene.");
                }
            }
            return s_Instance;
        }
    }

    private int score = 0;
    public int Score
    {
        get
        {
            return score;
        }
        set
        {
            score = value;
            // The N0 format adds group separators and no decimals, so with displayPrefix on and a
            // score of 12345 the text is the game name, a space, then "Score: 12,345" under an
            // English culture.
            scoreTextObject.text = ( displayPrefix ? GameNameManager.instance.gameName + " " : "") + "Score: " + score.ToString("N0");
        }
    }

    public GUIText scoreTextObject;
    public bool displayPrefix = true;

	// Use this for initialization
	void Start ()
    {
        // Assigning the value to itself runs the setter, so the text shows the starting score
        // before any change.
        Score = Score; // show the score
	}
    

    void OnApplicationQuit()
    {
        s_Instance = null;
        score = 0;
    }

}
