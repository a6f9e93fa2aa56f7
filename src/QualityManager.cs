using UnityEngine;
using System.Collections;

/// <summary>
/// Scene-wide singleton. The instance is found lazily on first access and cleared on quit so a
/// stale reference is not reused.
/// </summary>
public class QualityManager : MonoBehaviour {

    private static QualityManager s_Instance;

    public static QualityManager instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(QualityManager)) as QualityManager ;
                if (s_Instance == null)
                {
                    Debug.Log("Error: There needs to be exactly one QualityManager in the scene.");
                }
            }
            return s_Instance;
        }
    }

    private int quality;
	
    public int Quality
    {
        get
        {
            return quality;
        }
    }

    public bool IsGlowEffectOn = false;
		
	private float accum = 0; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeLeft; // Left time for current interval
    
    public float fpsToDisablePixelLights = 15; // Set this to the minimum fps that you want.
    public float updateInterval = 5; // How often should the number be updated
    
    void Awake()
    {
        // Falls back to the Good level when no quality preference has been saved yet.
        quality = PlayerPrefs.GetInt("UnityGraphicsQuality", (int)QualityLevel.Good);
    }

    // Use this for initialization
    IEnumerator Start()
    {
        // The frame-rate check runs only in a built player, never in the editor.
        if (!Application.isEditor) // Editor doesn't have accurate measurements: http://answers.unity3d.com/questions/37223/documentation-gettime.html
        {
            // Lag checking
            timeLeft = updateInterval;

            while (true)
            {
                timeLeft -= Time.deltaTime;
                // Adds the instantaneous fps of this frame. The interval figure is the mean of
                // these, not frames divided by time. For example, frames of 0.05 s and 0.1 s give
                // (20 + 10) / 2 = 15.
                accum += 1.0f/Time.deltaTime;
                ++frames;

                // Interval ended ?
                if (timeLeft <= 0)
                {
                    float fps = accum / frames;
                
                    // Reset the counters
                    timeLeft = updateInterval;
                    accum = 0;
                    frames = 0;
                
                    // This is a one-shot downgrade. Once pixel lights are off, the coroutine ends
                    // and never turns them back on.
                    if (fps < fpsToDisablePixelLights)
                    {
                        Light.pixelLightCount = 0;
                        Debug.Log("Disabling Pixel Lights due to Poor Performance.");

                        yield break;
                    }
                }
                
                
                yield return 0; // wait a frame
            }
        }
    }

    void OnApplicationQuit()
    {
        s_Instance = null;
    }
}
