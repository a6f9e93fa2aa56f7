/*
 * Keeps the current and previous game state and, on every assignment, sends an UpdatedGameState
 * message to each Button and TextButton in the scene. The manager is reached through a lazily
 * cached scene singleton.
 */
using UnityEngine;

public class StateManager : MonoBehaviour
{
    private static StateManager s_Instance;

    public static StateManager instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(StateManager)) as StateManager ;
                if (s_Instance == null)
                {
                    Debug.Log("Error: There needs to be exactly one StateManager in the scene.");
                }
            }
            return s_Instance;
        }
    }

	/// <summary>
	/// Both fields start at BlockingAnimation, so PreviousState equals State until the first
	/// change.
	/// </summary>
	private States previousState = States.BlockingAnimation;

	public States PreviousState
	{
		get
		{
			return previousState;
		}
	}

	private States state = States.BlockingAnimation;

	public States State
	{
		get
		{
			return state;
		}
		set
		{
			// Stores the outgoing state whenever the new one differs from it. Setting the same state
			// twice therefore leaves PreviousState unchanged.
			if (value != state)
			{
				previousState = state;
			}

			state = value;

			// Notification runs even when the value is unchanged, so setting the same state again
			// still refreshes every button.
			Button[] buttons = FindObjectsOfType(typeof(Button)) as Button[];
			
			foreach (Button button in buttons)
			{
				button.SendMessage("UpdatedGameState");
			}

			TextButton[] textButtons = FindObjectsOfType(typeof(TextButton)) as TextButton[];
			
			foreach (TextButton textButton in textButtons)
			{
				textButton.SendMessage("UpdatedGameState");
			}
		}
	}
	
	void Awake()
	{
		// Clearing the cache here makes the next instance read search the scene again.
		s_Instance = null;
    }

    void OnApplicationQuit()
    {
        s_Instance = null;
    }
}
