/*
 * Holds empty handlers for the startup-options and full-screen button messages.
 */
using UnityEngine;

public class OptionsManager : MonoBehaviour
{
	void StartupOptionsPressed()
	{
	}
	
	void UseFullScreenPressed()
	{
	}
}
