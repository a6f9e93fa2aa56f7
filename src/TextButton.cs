using UnityEngine;

/// <summary>
/// A GUIText button, shown and clickable only in statesActiveIn. A click (press and release on
/// it) plays the mouse-down sound and sends message to receiver.
/// </summary>
public class TextButton : MonoBehaviour
{
	public States[] statesActiveIn;
	public GameObject receiver;
	public string message;
	// The text colour for each ButtonState but inactive: normal, hover, armed.
	public Color[] colors;

	// inactive while hidden; the mouse handlers ignore the mouse then.
	ButtonState buttonState = ButtonState.normal;

	// Objects shown after the last state change (such as a dialog's) catch up here.
	void OnEnable()
	{
		UpdatedGameState();
	}

	public void UpdatedGameState()
	{
		buttonState = ButtonState.inactive;
		foreach (States state in statesActiveIn)
		{
			if (state == StateManager.instance.State)
			{
				buttonState = ButtonState.normal;
			}
		}
		UpdateAppearance();
	}

	void UpdateAppearance()
	{
		guiText.enabled = buttonState != ButtonState.inactive;
		if (guiText.enabled)
		{
			guiText.material.color = colors[(int)buttonState];
		}
	}

	void OnMouseEnter()
	{
		if (buttonState == ButtonState.inactive) { return; }
		buttonState = ButtonState.hover;
		UpdateAppearance();
	}

	void OnMouseExit()
	{
		if (buttonState == ButtonState.inactive) { return; }
		buttonState = ButtonState.normal;
		UpdateAppearance();
	}

	void OnMouseDown()
	{
		if (buttonState == ButtonState.inactive) { return; }
		buttonState = ButtonState.armed;
		UpdateAppearance();
		AudioManager.instance.PlayMouseDownSound();
	}

	// A release counts only if the pointer stayed on the button since the press.
	void OnMouseUp()
	{
		if (buttonState != ButtonState.armed) { return; }
		buttonState = ButtonState.hover;
		UpdateAppearance();
		receiver.SendMessage(message);
	}
}
