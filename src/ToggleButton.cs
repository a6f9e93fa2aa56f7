using UnityEngine;

/// <summary>
/// A Button that flips selected on each click, before sending its message, and shows it.
/// </summary>
public class ToggleButton : Button
{
	public bool selected;
	// The looks when selected, as textures.
	public Texture[] selectedTextures;

	public override void UpdateAppearance()
	{
		guiTexture.enabled = buttonState != ButtonState.inactive;
		if (guiTexture.enabled)
		{
			guiTexture.texture = (selected ? selectedTextures : textures)[(int)buttonState];
		}
	}

	protected override void Click()
	{
		selected = !selected;
		base.Click();
	}
}
