/// <summary>
/// Values are explicit and out of order, so sorting or casting by number does not follow
/// declaration order.
/// </summary>
[System.Serializable]
public enum States
{
	Uninitiated = 0,        // No state set yet; a button active only in this state is never shown
	BlockingAnimation = 1,  // No user input allowed, animations playing, etc.
	Paused = 2,             // Game not processing user input, because its paused
	DialogBox = 4,          // Displaying a modal dialog
	/// <summary>
	/// Value 3 is reused below for Playing.
	/// </summary>
	GameOver = 5,           // The user lost a game
	Won = 6,                // The user was victorious
	NewGameDialog = 7,      // The first screen the user sees...
	EndGameDialog = 8,
	ScoresDialog = 9,
	IdleAfterGame = 10,
	BetweenGames = 11,
	Playing = 3,            // Read user input and act, any critical status changes need synchronized
	CodeBox = 12		   // showing the player a code to be entered later
}


public enum ButtonState
{
	normal,
	hover,
	armed,
	inactive
}

public enum InterpolationType { Linear, Sinusoidal, Hermite, Berp } 
