/*
 * Runs a one-time intro as a chain of coroutines. Two logos move in and out in turn. Then the
 * camera, title elements and characters get Fly and Zoom messages together, and the sequence polls
 * their flags once per frame before flying the titles out and hiding them. Any key or mouse press
 * can cut the waits short. The performing flag stays true from Awake until the sequence ends, and
 * a parallel Highlight coroutine flashes textures once the motion settles.
 */
using UnityEngine;
using System.Collections;

public class SplashManager : MonoBehaviour
{
    private static SplashManager s_Instance;

    public static SplashManager instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(SplashManager)) as SplashManager ;
                if (s_Instance == null)
                {
                    Debug.Log("Error: There needs to be exactly one SplashManager in the scene.");
                }
            }
            return s_Instance;
        }
    }

	public ZoomInOut bigBang;
	public FlyInAndOut brainGames;
	public InterpolatedMovement bigBangFlare;
	public ZoomInOut titleBack;
	public Transform[] titleCharacters;
	public FlyInAndOut titles;

    /// <summary>
    /// When this is set, the camera plays one of its own animation clips instead of getting a Fly
    /// message, and the final wait lasts until that clip ends or is sped up.
    /// </summary>
    public bool usesAnimationInsteadOfFly = false;
    /// <summary>
    /// Clips are chosen by name, from "0" up to this value minus one, so the camera's animation
    /// must hold clips with those names.
    /// </summary>
    public int numberOfCameraAnimations = 1;
    
	public InterpolatedMovement dralebexLogo;
	public InterpolatedMovement cysalixLogo;

	public bool performing = false;
	
    void Awake()
    {
        // This is set in Awake, which runs before any Start, so scripts that check it in Start
        // already see the splash as running.
        performing = true;
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine("PerformSplash");
    }

    // http://forum.unity3d.com/threads/31177-Detecting-multiple-clicks-and-a-mouse-drag-and-drop-from-script
    IEnumerator DelayIntervalOrClick(float delay)
    {
        // The loop counts scaled frame time, so at 60 frames per second a delay of 1 ends after
        // about 60 frames unless a key or mouse button is pressed first.
        float timePassed = 0;
        while (timePassed < delay
            && !Input.anyKeyDown
            && !Input.GetMouseButtonDown(0)
            && !Input.GetMouseButtonDown(1)
            && !Input.GetMouseButtonDown(2)
            )
        {
            timePassed += Time.deltaTime;
            
            // Pause the game here.
            yield return 0;
        }
    }

    /// <summary>
    /// Waits for the animation to finish. An early key or mouse press multiplies every state's
    /// speed by ten, so 2 seconds of remaining play become about 0.2 seconds, and the method still
    /// waits for that shortened end.
    /// </summary>
    IEnumerator DelayClickOrFinishedPlaying(Animation anim)
    {
        // wait until the animation is finished
        while (anim.isPlaying
            && !Input.anyKeyDown
            && !Input.GetMouseButtonDown(0)
            && !Input.GetMouseButtonDown(1)
            && !Input.GetMouseButtonDown(2))
        {
            // Pause the game here.
            yield return 0;
        }

        // if we hit early
        if (anim.isPlaying)
        {
            // fast forward the other animations
            foreach (AnimationState animState in anim)
            {
                animState.speed *= 10; 
            }
        }
        
        // wait until the animation is finished
        while (anim.isPlaying)
        {
            // Pause the game here.
            yield return 0;
        }
    }
    


    /// <summary>
    /// Moves the flare in and waits, moves it back out and waits, then deactivates it; each wait
    /// polls Moving once per frame.
    /// </summary>
    IEnumerator BigBangFlare()
    {
        bigBangFlare.gameObject.active = true;
        bigBangFlare.gameObject.SendMessage("MoveTo", new MovementData("0","1",0.1f, InterpolationType.Berp, 1.6f, true));

        // wait until the motion is finished
        while (bigBangFlare.Moving)
        {
            // Pause the game here.
            yield return 0;
        }
        
        bigBangFlare.gameObject.SendMessage("MoveTo", new MovementData("1","0",0.1f, InterpolationType.Sinusoidal));

        // wait until the motion is finished
        while (bigBangFlare.Moving)
        {
            // Pause the game here.
            yield return 0;
        }
        
        bigBangFlare.gameObject.active = false;
    }


    IEnumerator PerformSplash()
    {
		performing = true;
        
        int animationPlaying = 0;
        
        if (usesAnimationInsteadOfFly)
        {
            // Samples the default clip at time zero, so the camera holds the clip's first pose
            // while the logos play.
            Camera.main.gameObject.SampleAnimation(Camera.main.animation.clip, 0);
        }
        
		titles.gameObject.SetActiveRecursively(true);
		StateManager.instance.State = States.BlockingAnimation;
		
        yield return new WaitForSeconds(0.5f);

		dralebexLogo.gameObject.active = true;
		dralebexLogo.gameObject.SendMessage("MoveTo", new MovementData("0","1",0.33f, InterpolationType.Berp, 0, true, true));

		// wait until the motion is finished
		while (dralebexLogo.Moving)
		{
            // Pause the game here.
            yield return 0;
		}
        
        // The first logo stays in place for one second, or until input, before it moves out.
        yield return StartCoroutine("DelayIntervalOrClick", 1f);

        dralebexLogo.gameObject.SendMessage("MoveTo", new MovementData("1","0",0.33f, InterpolationType.Linear, 0, true, true));


		// This starts right after the first logo's exit message with no wait, so the two motions
		// overlap; the first logo is deactivated only after the second one has arrived.
		cysalixLogo.gameObject.active = true;
		cysalixLogo.gameObject.SendMessage("MoveTo", new MovementData("0","1",0.33f, InterpolationType.Berp, 0, true, true));

		// wait until the motion is finished
		while (cysalixLogo.Moving)
		{
            // Pause the game here.
            yield return 0;
		}
        
        dralebexLogo.gameObject.active = false;

        yield return StartCoroutine("DelayIntervalOrClick", 1f);

        cysalixLogo.gameObject.SendMessage("MoveTo", new MovementData("1","0",0.33f, InterpolationType.Linear, 0, true, true));

		// wait until the motion is finished
		while (cysalixLogo.Moving)
		{
            // Pause the game here.
            yield return 0;
		}

        cysalixLogo.gameObject.active = false;


        if (usesAnimationInsteadOfFly)
        {
            // Range with integer bounds excludes the maximum, so with the default of 1 this is
            // always clip "0".
            animationPlaying = UnityEngine.Random.Range(0, numberOfCameraAnimations);

            Camera.main.animation.Play(animationPlaying.ToString(), PlayMode.StopAll);
        }
        else
        {
            Camera.main.gameObject.SendMessage("Fly", true);
        }


        // These messages start the motions and return at once; the loop below is what waits for
        // them to finish.
        bigBang.SendMessage("Fly", true);
        bigBang.SendMessage("Zoom", true);
        brainGames.SendMessage("Fly", true);

        titleBack.SendMessage("Zoom", true);



        foreach (Transform title in titleCharacters)
        {
            title.SendMessage("Zoom", true);
            title.SendMessage("Fly", true);
        }


        // Highlight is not yielded on, so it runs alongside the rest of this sequence.
        StartCoroutine("Highlight");


        bool nothingIsMoving = false;


        // The loop variable becomes true only when no title character and not the
        // title back is still flying or zooming.
        while (!nothingIsMoving)
        {
            // The flag is reset to true each frame and cleared by any element that is still flying
            // or zooming; elements lacking either component do not hold up the loop.
            nothingIsMoving = true;

            foreach (Transform title in titleCharacters)
            {
                FlyInAndOut flyTitle = title.GetComponent(typeof(FlyInAndOut)) as FlyInAndOut;
                if (flyTitle != null)
                {
                    if (flyTitle.m_IsFlying)
                    {
                        nothingIsMoving = false;
                    }
                }

                ZoomInOut zoomTitle = title.GetComponent(typeof(ZoomInOut)) as ZoomInOut;
                if (zoomTitle != null)
                {
    		        if (zoomTitle.m_IsZooming)
    		        {
                        nothingIsMoving = false;
    		        }
                }

            }   
            
            
		    if(titleBack.m_IsZooming)
		    {
                nothingIsMoving = false;
		    }

            // Pause the game here.
            yield return 0;
        }           
        
        if (usesAnimationInsteadOfFly)
        {
            // PerformSplash resumes only after the clip ends; early input speeds the clip up
            // tenfold.
            yield return StartCoroutine("DelayClickOrFinishedPlaying", Camera.main.animation);
        }
        else
        {
            FlyInAndOut flyCamera = Camera.main.GetComponent(typeof(FlyInAndOut)) as FlyInAndOut;
            // wait until the fly is finished
            while (flyCamera.m_IsFlying)
            {
                // Pause the game here.
                yield return 0;
            }
        }
        
        
		// The titles fly out only after the camera is done. They are then deactivated with all
		// their children before performing is cleared.
		titles.SendMessage("Fly", false);

        // wait until the fly is finished
        while (titles.m_IsFlying)
        {
            // Pause the game here.
            yield return 0;
        }


		titles.gameObject.SetActiveRecursively(false);
		performing = false;
    }






	IEnumerator Highlight()
	{
        // The bigBang highlight comes 1.5 seconds after this coroutine starts, however long the
        // motions run.
        yield return new WaitForSeconds(1.5f);

		GUITextureHighlight.Highlight(bigBang.GetComponent(typeof(GUITexture)) as GUITexture, 2);

		bool nothingIsMoving = false;

		while (!nothingIsMoving)
		{
			nothingIsMoving = true;
			
			foreach (Transform title in titleCharacters)
			{
				FlyInAndOut flyTitle = title.GetComponent(typeof(FlyInAndOut)) as FlyInAndOut;
				if (flyTitle != null)
				{
					if (flyTitle.m_IsFlying)
					{
						nothingIsMoving = false;
					}
				}
				
				ZoomInOut zoomTitle = title.GetComponent(typeof(ZoomInOut)) as ZoomInOut;
				if (zoomTitle != null)
				{
					if (zoomTitle.m_IsZooming)
					{
						nothingIsMoving = false;
					}
				}
				
			}   
			
			
			if(titleBack.m_IsZooming)
			{
				nothingIsMoving = false;
			}
			
            yield return 0;
		}

		// Once motion stops, each character is highlighted in array order, 0.1 seconds apart, so
		// with 10 characters the last one starts about 0.9 seconds after the first.
		foreach (Transform title in titleCharacters)
		{
			GUITextureHighlight.Highlight(title.GetComponent(typeof(GUITexture)) as GUITexture, 1.5f);
            yield return new WaitForSeconds(0.1f);
		}

	}



    void OnApplicationQuit()
    {
        s_Instance = null;
    }
}
