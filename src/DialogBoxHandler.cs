using UnityEngine;

/// <summary>
/// Sits on a dialog's root object: SetActive shows or hides the dialog and its children with the
/// dialog sound.
/// </summary>
public class DialogBoxHandler : MonoBehaviour
{
	public bool Active
	{
		get
		{
			return gameObject.active;
		}
	}

	public void SetActive(bool active)
	{
		if (active)
		{
			AudioManager.instance.PlayDialogActivateSound();
		}
		else
		{
			AudioManager.instance.PlayDialogDeactivateSound();
		}
		gameObject.SetActiveRecursively(active);
	}
}
