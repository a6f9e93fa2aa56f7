using UnityEngine;

/// <summary>
/// "SetVisible" shows or hides the renderer on this object, such as the new-game overlay's flash.
/// </summary>
public class RendererVisibility : MonoBehaviour
{
	void SetVisible(bool visible)
	{
		renderer.enabled = visible;
	}
}
