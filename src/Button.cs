using UnityEngine;

/// <summary>
/// A GUITexture button, shown and clickable only in statesActiveIn. A click (press and release on
/// it) plays the mouse-down sound and sends message to receiver.
/// </summary>
public class Button : MonoBehaviour
{
	public States[] statesActiveIn;
	public GameObject receiver;
	public string message;
	// The look for each ButtonState but inactive: normal, hover, armed.
	public Texture[] textures;

	// inactive while hidden; the mouse handlers ignore the mouse then.
	protected ButtonState buttonState = ButtonState.normal;

	// Objects shown after the last state change (such as a dialog's) catch up here.
	protected void OnEnable()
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

	public virtual void UpdateAppearance()
	{
		guiTexture.enabled = buttonState != ButtonState.inactive;
		if (guiTexture.enabled)
		{
			guiTexture.texture = textures[(int)buttonState];
		}
	}

	protected void OnMouseEnter()
	{
		if (buttonState == ButtonState.inactive) { return; }
		buttonState = ButtonState.hover;
		UpdateAppearance();
	}

	protected void OnMouseExit()
	{
		if (buttonState == ButtonState.inactive) { return; }
		buttonState = ButtonState.normal;
		UpdateAppearance();
	}

	protected void OnMouseDown()
	{
		if (buttonState == ButtonState.inactive) { return; }
		buttonState = ButtonState.armed;
		UpdateAppearance();
		AudioManager.instance.PlayMouseDownSound();
	}

	// A release counts only if the pointer stayed on the button since the press.
	protected void OnMouseUp()
	{
		if (buttonState != ButtonState.armed) { return; }
		buttonState = ButtonState.hover;
		Click();
	}

	protected virtual void Click()
	{
		UpdateAppearance();
		receiver.SendMessage(message);
	}
}
