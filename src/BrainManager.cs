using UnityEngine;

/// <summary>
/// The brain usage that every game adds to, kept in the PlayerPrefs key "BrainUsage"; 0 until
/// the first win.
/// </summary>
public class BrainManager : MonoBehaviour
{
	static BrainManager s_Instance;

	public static BrainManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(BrainManager)) as BrainManager;
				if (s_Instance == null)
				{
					Debug.Log("Error: There needs to be exactly one BrainManager in the scene.");
				}
			}
			return s_Instance;
		}
	}

	public float BrainUsage
	{
		get
		{
			return PlayerPrefs.GetFloat("BrainUsage", 0);
		}
		set
		{
			PlayerPrefs.SetFloat("BrainUsage", value);
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}
}
