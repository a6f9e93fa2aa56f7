using UnityEngine;

/// <summary>
/// Scene singleton holding the puzzle-game background textures and their descriptions.
/// </summary>
public class NovaSweeperBackground : MonoBehaviour
{
	// singleton
	private static NovaSweeperBackground s_Instance;
	public static NovaSweeperBackground instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(NovaSweeperBackground)) as NovaSweeperBackground;
				if (s_Instance == null)
				{
					Debug.Log("Error: There needs to be exactly one NovaSweeperBackground in the scene.");
				}
			}
			return s_Instance;
		}
	}

	void OnDisable ()
	{
		s_Instance = null;
	}

	void OnEnable ()
	{
		s_Instance = this;
	}


	/// <summary>
	/// Paired by index with backgroundDescriptions. Nothing checks that both arrays have the same
	/// length.
	/// </summary>
	public UnityEngine.Texture2D[] backgroundImages;
	public string[] backgroundDescriptions;
}
