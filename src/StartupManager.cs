using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;

/// <summary>
/// Entry scene. It waits briefly and then hands off to the first game scene.
/// </summary>
public class StartupManager : MonoBehaviour
{
    private static StartupManager s_Instance;

    public static StartupManager instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(StartupManager)) as StartupManager ;
                if (s_Instance == null)
                {
                    Debug.Log("Error: There needs to be exactly one StartupManager in the scene.");
                }
            }
            return s_Instance;
        }
    }
    
    public GUIText expiredObject;
    
    [DllImport("BBBGP", CharSet = CharSet.Ansi)]
    private static extern string BGInitializeMenu();


    /// <summary>
    /// Name of the scene that is loaded next. It must be included in the build.
    /// </summary>
    public string m_SceneToLoad = "Simon";

	// Use this for initialization
	void Awake ()
    {
	}
    System.Collections.IEnumerator Start()
    {
        // Waits 0.05 s before loading the next scene.
        yield return new WaitForSeconds(0.05f); // Give the camera a chance to render before proceeding to the next splash screen.

        Application.LoadLevel(m_SceneToLoad);
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    void OnApplicationQuit()
    {
        s_Instance = null;
    }
}
