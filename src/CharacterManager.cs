/*
 * Drives an on-screen character as a small state machine over sprite animations. Each Update
 * advances the current SpriteAnimation one frame at a time, swapping the mesh texture and firing
 * that frame's message, sound and text bubble. When an animation ends it chains to its follow-up
 * or clears, and an empty slot sends the character back to idle with a fresh idle animation.
 * Public Play methods interrupt with a random pick from a container of index-named child
 * animations, some only when the character is idle, and Done methods return it to idle. While
 * idle, a randomly timed silly animation is scheduled.
 */
using UnityEngine;
using System.Collections;

public class CharacterManager : MonoBehaviour
{
	/// <summary>
	/// Every guard treats idle and invokingSilly alike: only in those two states do sillies, prods
	/// and bad, indifferent, excellent and horrible move reactions start.
	/// </summary>
	public enum States {idle, invokingSilly, silly, goodMove, badMove, indifferentMove, prod, hint, welcome, newGame, win, over, excellentMove, horribleMove, custom};
	/// <summary>
	/// Starts as welcome, so no silly is scheduled until the first animation runs out or a Done
	/// method sets idle.
	/// </summary>
	protected States state = States.welcome;
	
	static private CharacterManager s_Instance;
	/// <summary>
	/// Found by scanning the scene on first access and cached; if none is found it logs and returns
	/// null, and the scan repeats on the next access.
	/// </summary>
	public static CharacterManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(CharacterManager)) as CharacterManager;
				if (s_Instance == null)
				{
					Debug.Log("Error: There needs to be exactly one CharacterManager in the scene.");
				}
			}
			
			return s_Instance;
		}
	}	

	public States State
	{
		get
		{
			return state;
		}
	}

	public Transform characterBubbleOrigin;
	public Renderer characterMesh;
	public AudioSource characterSpeaker;
	/// <summary>
	/// Each last field holds the child index last picked from its container, -1 before any pick, so
	/// the next pick from a container with two or more children differs from it.
	/// </summary>
	protected int lastSilly = -1;
	public Transform sillyContainer;
	/// <summary>
	/// A fresh delay is drawn from this Range each time a silly is scheduled.
	/// </summary>
	public Range sillyInterval = new Range(10.0f,30.0f);
	protected int lastHint = -1;
	public Transform hintContainer;
	protected int lastLateWelcome = -1;
	public Transform welcomeLateContainer;
	protected int lastMorningWelcome = -1;
	public Transform welcomeMorningContainer;
	protected int lastAfternoonWelcome = -1;
	public Transform welcomeAfternoonContainer;
	protected int lastEveningWelcome = -1;
	public Transform welcomeEveningContainer;
	protected int lastIdle = -1;
	public Transform idleContainer;
	protected int lastNewGame = -1;
	public Transform newGameContainer;
	protected int lastProd = -1;
	public Transform prodContainer;
	/// <summary>
	/// This and the other three countdowns count reported moves until a reaction is attempted; each
	/// is reseeded from its Range, truncated to int, whenever it falls below 1.
	/// </summary>
	protected int goodMovesUntilAction;
	public Range goodMovesBetweenCharacterAction = new Range(1.0f,10.0f);
	protected int lastGoodMove = -1;
	public Transform goodMoveContainer;
	protected int badMovesUntilAction;
	public Range badMovesBetweenCharacterAction = new Range(4.0f,6.0f);
	protected int lastBadMove = -1;
	public Transform badMoveContainer;
	protected int indifferentMovesUntilAction;
	public Range indifferentMovesBetweenCharacterAction = new Range(4.0f,10.0f);
	protected int lastIndifferentMove = -1;
	public Transform indifferentMoveContainer;
	protected int excellentMovesUntilAction;
	public Range excellentMovesBetweenCharacterAction = new Range(1.0f,3.0f);
	protected int lastExcellentMove = -1;
	public Transform excellentMoveContainer;
	protected int lastHorribleMove = -1;
	public Transform horribleMoveContainer;
	protected int lastWin = -1;
	public Transform winContainer;
	
	/// <summary>
	/// Playback cursor: the animation being shown (null means none, which Update turns into a new
	/// idle), seconds since it started, and the last frame whose events have been handled.
	/// </summary>
	protected SpriteAnimation currentAnimation;
	protected float currentAnimationTime;
	protected int currentAnimationFrame;
	
	public Transform animationsContainer;
	public Transform textBubblesContainer;
	public bool silliesOn = true;

	// Use this for initialization
	void Start ()
	{
		// An idle animation plays at once, although state stays welcome.
		PlayRandomIdle();

		// The int casts drop any fraction from the Range values.
		indifferentMovesUntilAction = (int)indifferentMovesBetweenCharacterAction.random;
		badMovesUntilAction = (int)badMovesBetweenCharacterAction.random;
		goodMovesUntilAction = (int)goodMovesBetweenCharacterAction.random;
		excellentMovesUntilAction = (int)excellentMovesBetweenCharacterAction.random;
	}


	// Update is called once per frame
	void Update ()
	{
		switch ( state)
		{
			case States.idle:
				// IsInvoking keeps a single pending silly; without it every idle frame would queue
				// another Invoke.
				if (!IsInvoking("PlayRandomSilly"))
				{
					Invoke("PlayRandomSilly",sillyInterval.random);
				}
				break;
		}		

		if (currentAnimation)
		{
			int frame = currentAnimation.FrameAtTime(currentAnimationTime);
			// Clamping to the stored frame or the next one makes playback advance at most one
			// frame per Update and never backward, so no frame's events are skipped after a long
			// frame; e.g. stored frame 2 with FrameAtTime returning 5 handles frame 3 now and
			// frame 4 on the next Update.
			frame = Mathf.Clamp(frame,currentAnimationFrame, currentAnimationFrame+1);
			// Eye-follow replaces the animation's texture while it is on, but the frame events
			// below still run.
			if (eyeFollow)
			{
				characterMesh.material.mainTexture = EyeFollowTexture();
			}
			else
			{
				characterMesh.material.mainTexture = currentAnimation.GetTextureAtTime(currentAnimationTime);
			}
			
			if (frame != currentAnimationFrame)
			{	
				// record the current animation so we can tell if it changed with the following messaging
				SpriteAnimation saved = currentAnimation;
				
				// send any messages to whomever they are supposed to go
				if (currentAnimation.messagee != null && currentAnimation.messagesToMessagee[frame] != "")
				{
					// The broadcast can reach a Done method on this object, since SendMessage and
					// BroadcastMessage also call private methods, and that starts a new animation;
					// hence the comparison with saved.
					currentAnimation.messagee.BroadcastMessage(currentAnimation.messagesToMessagee[frame], gameObject); // can jump to called function on return
				}

				// if they killed the animation, we're outta here
				if (saved != currentAnimation)
					return;
				
				// play the sound
				if (currentAnimation.sounds[frame] != null)
				{
					// Stopping first lets each frame's clip cut off the one before it.
					characterSpeaker.Stop();
					characterSpeaker.clip = currentAnimation.sounds[frame];
					characterSpeaker.Play();
				}
				
				// output text if it is new and there is some
				if (currentAnimation.textToDisplay[frame] != currentAnimation.textToDisplay[currentAnimationFrame]  
				    && currentAnimation.textToDisplay[frame] != "")
				{
					// Older bubbles are told to Skip before the new line's bubble appears.
					foreach(Transform child in textBubblesContainer)
					{
						child.SendMessage("Skip");
					}
					TextBubble bubble = Instantiate(currentAnimation.bubblePrefab) as TextBubble;
					bubble.transform.parent = textBubblesContainer;
					bubble.Set(characterBubbleOrigin, currentAnimation.textToDisplay[frame], currentAnimation.TotalDurationOfTextAtIndex(frame));
					
				}
				
				// Recorded only after the events fire, so an early return above leaves the new
				// animation's own cursor as StartAnimation set it.
				currentAnimationFrame = frame;
			}
			
			// animation is over
			if (currentAnimationTime > currentAnimation.Length)
			{
				// handle the animation change if there is one
				if (currentAnimation.animationToStartAfterThisOneIsFinished != null)
				{
					// The follow-up's frame 0 events fire inside StartAnimation, since the logic
					// above only reacts to frame changes.
					StartAnimation(currentAnimation.animationToStartAfterThisOneIsFinished);					
				}
				else // just stop doing anything
				{
					// Clearing lets the next Update take the branch that returns to idle.
					currentAnimation = null;
				}
				currentAnimationFrame = 0;
				currentAnimationTime = 0.0f;
			}
			else
			{
				// Time advances after the checks, so the first Update of an animation works at
				// time 0.
				currentAnimationTime += Time.deltaTime;
			}
		}
		else
		{
			// No animation: whatever state was set goes back to idle and a new idle starts, which
			// also lets silly scheduling resume.
			state = States.idle;
			PlayRandomIdle();
		}
	}
	
	/// <summary>
	/// Picks a random child index other than lastUsed and starts that child's SpriteAnimation;
	/// children must be named by index, "0" to childCount-1. With 3 children and lastUsed 1 the
	/// loop rerolls until it gets 0 or 2; with one child the pick is 0; with none, 0 is still
	/// chosen, Find fails and only a log results. State is left to the caller.
	/// </summary>
	public void PlayRandomAnimationUsingContainer(Transform container, ref int lastUsed)
	{
		// find random easy for sillies and prods
		int choice = lastUsed;
		if (container.childCount > 1)
		{
			while (choice == lastUsed)
			{
				// The int overload of Random.Range excludes its upper bound, giving 0 to
				// childCount-1.
				choice = Random.Range(0,container.childCount);
			}
		}
		else
			choice = 0;
		lastUsed = choice;
		
		Transform trans = container.Find(""+choice); // kludge, a starts with an integer, but does not parse as an integer
		if (trans)
		{
			StartAnimation(trans.GetComponent(typeof(SpriteAnimation)) as SpriteAnimation);
		}	
		else
		{
			Debug.Log("Could not find " + container.name + " sprite animation " + choice);
		}
	}	
	
	/// <summary>
	/// Same pick as the ref overload, but the container is found by name under animationsContainer
	/// and the last choice is kept in lastUsedTable under that name; the result runs in the custom
	/// state until DoneCustom or the animation running out returns to idle.
	/// </summary>
	public void PlayRandomAnimationUsingContainer(string containerName)
	{
		Transform container = animationsContainer.Find(containerName); 
		if (container)
		{
			int lastUsed = -1;
			// A name never played starts from -1, so any child may be picked.
			if (lastUsedTable.Contains(containerName))
			{
				lastUsed = (int)lastUsedTable[containerName];
			}
			
			// find random easy for sillies and prods
			int choice = lastUsed;
			if (container.childCount > 1)
			{
				while (choice == lastUsed)
				{
					choice = Random.Range(0,container.childCount);
				}
			}
			else
				choice = 0;
			lastUsedTable[containerName] = choice;
			
			Transform trans = container.Find(""+choice); // kludge, a starts with an integer, but does not parse as an integer
			if (trans)
			{
				// Stopping only once a child is found means a missing index leaves the current
				// animation playing.
				StopAnimation();
				StartAnimation(trans.GetComponent(typeof(SpriteAnimation)) as SpriteAnimation);
				state = States.custom;
			}	
			else
			{
				Debug.Log("Could not find " + container.name + " sprite animation " + choice);
			}			
		}
		else	
		{
			Debug.Log("Could not find animation container \""+containerName+"\"");
		}
	}
	
	public void PlayNamedAnimationOfNamedType(string containerName, string animationName)
	{
		// Transform.Find accepts a slash-separated path, reaching the named animation inside the
		// named container in one call.
		Transform anim = animationsContainer.Find(containerName + "/" + animationName); 
		if (anim)
		{
			state = States.custom;
			StartAnimation(anim.GetComponent(typeof(SpriteAnimation)) as SpriteAnimation);
		}	
		else	
		{
			Debug.Log("Could not find sprite animation \""+animationName+ "\" in container \""+containerName+"\"");
		}
	}
	
	public void PlayRandomSilly()
	{
		// When the timer fires outside idle or with sillies off, no silly plays and state is set
		// to idle while the current animation keeps playing.
		if ((state == States.invokingSilly || state == States.idle) && silliesOn)
		{
			state = States.silly;
			
			PlayRandomAnimationUsingContainer(sillyContainer, ref lastSilly);
		}		
		else
			state = States.idle;
	}
	
	public void CancelSilly()
	{
		// Update schedules a new silly the next time state is idle.
		CancelInvoke("PlayRandomSilly");
	}

	public void PlayRandomHint()
	{
		// Hints interrupt any state: the animation and any pending silly are cleared before the
		// pick.
		StopAnimation();
		CancelSilly();
		PlayRandomAnimationUsingContainer(hintContainer, ref lastHint);
		state = States.hint;
		
	}
	
	/// <summary>
	/// Welcome, new game, win and good move reactions follow the same unguarded interrupt pattern.
	/// </summary>
	public void PlayRandomWelcomeLate()
	{
		StopAnimation();
		CancelSilly();
		
		PlayRandomAnimationUsingContainer(welcomeLateContainer, ref lastLateWelcome);

		state = States.welcome;
	}

	public void PlayRandomWelcomeMorning()
	{
		StopAnimation();
		CancelSilly();
		PlayRandomAnimationUsingContainer(welcomeMorningContainer, ref lastMorningWelcome);

		state = States.welcome;
	}
	
	public void PlayRandomWelcomeAfternoon()
	{
		StopAnimation();
		CancelSilly();
		
		PlayRandomAnimationUsingContainer(welcomeAfternoonContainer, ref lastAfternoonWelcome);
		
		state = States.welcome;
	}

	public void PlayRandomWelcomeEvening()
	{
		StopAnimation();
		CancelSilly();
		PlayRandomAnimationUsingContainer(welcomeEveningContainer, ref lastEveningWelcome);
		state = States.welcome;
	}

	/// <summary>
	/// Leaves state unchanged; the Done handlers set idle themselves before calling this.
	/// </summary>
	public void PlayRandomIdle()
	{
		// Stopping first means a missing idle child leaves nothing playing, so Update's empty
		// branch retries next frame with another pick.
		StopAnimation();
		PlayRandomAnimationUsingContainer(idleContainer, ref lastIdle);
		
	}

	public void PlayRandomNewGame()
	{
		StopAnimation();
		CancelSilly();

		PlayRandomAnimationUsingContainer(newGameContainer, ref lastNewGame);
		state = States.newGame;
	}
	
	public void PlayRandomProd()
	{
		// Like bad, indifferent, excellent and horrible moves, prods never interrupt a reaction or
		// a silly in progress.
		if (State != States.idle && State != States.invokingSilly)
			return;
		
		StopAnimation();
		CancelSilly();
		
		PlayRandomAnimationUsingContainer(prodContainer, ref lastProd);
		state = States.prod;
	}
	
	public void PlayRandomGoodMove()
	{
		StopAnimation();
		CancelSilly();
		PlayRandomAnimationUsingContainer(goodMoveContainer, ref lastGoodMove);
		state = States.goodMove;
	}
	/// <summary>
	/// Each Done handler ends a reaction by going back to idle with a fresh idle animation; the
	/// private ones are still reachable by name through SendMessage or BroadcastMessage.
	/// </summary>
	public void DoneGoodMove()
	{
		state = States.idle;
		PlayRandomIdle();
	}

	public void PlayRandomBadMove()
	{
		if (State != States.idle && State != States.invokingSilly)
			return;
		
		StopAnimation();
		CancelSilly();
		PlayRandomAnimationUsingContainer(badMoveContainer, ref lastBadMove);
		state = States.badMove;
	}
	
	/// <summary>
	/// Same as PlayRandomBadMove minus the idle guard, so it interrupts any state.
	/// </summary>
	public void PlayRandomBadMoveOverride()
	{
		StopAnimation();
		CancelSilly();
		PlayRandomAnimationUsingContainer(badMoveContainer, ref lastBadMove);
		state = States.badMove;
	}

	public void DoneBadMove()
	{
		state = States.idle;
		PlayRandomIdle();
	}	
	
	public void PlayRandomIndifferentMove()
	{
		if (State != States.idle && State != States.invokingSilly)
			return;
		
		StopAnimation();
		CancelSilly();
		PlayRandomAnimationUsingContainer(indifferentMoveContainer, ref lastIndifferentMove);
		state = States.indifferentMove;
	}
	public void DoneIndifferentMove()
	{
		state = States.idle;
		PlayRandomIdle();
	}
	
	public void PlayRandomExcellentMove()
	{
		if (State != States.idle && State != States.invokingSilly)
			return;

		StopAnimation();
		CancelSilly();
		PlayRandomAnimationUsingContainer(excellentMoveContainer, ref lastExcellentMove);
		state = States.excellentMove;
	}
	public void DoneHorribleMove()
	{
		state = States.idle;
		PlayRandomIdle();
	}
	
	public void PlayRandomHorribleMove()
	{
		if (State != States.idle && State != States.invokingSilly)
			return;

		StopAnimation();
		CancelSilly();
		PlayRandomAnimationUsingContainer(horribleMoveContainer, ref lastHorribleMove);
		state = States.horribleMove;
	}
	public void DoneExcellentMove()
	{
		state = States.idle;
		PlayRandomIdle();
	}
	
	public void DoneHint()
	{
		state = States.idle;
		PlayRandomIdle();
	}
	private void DoneSilly()
	{
		state = States.idle;
		PlayRandomIdle();
	}
	
	private void DoneWelcome()
	{
		state = States.idle;
		PlayRandomIdle();
	}
	private void DoneNewGame()
	{
		state = States.idle;
		PlayRandomIdle();
	}
	private void DoneProd()
	{
		state = States.idle;
		PlayRandomIdle();
	}
	
	/// <summary>
	/// Unlike the other Done handlers, it keeps the current state.
	/// </summary>
	private void DoneIdle()
	{
		PlayRandomIdle();
	}
	
	public void DoneLevelIntro()
	{
		state = States.idle;
		PlayRandomIdle();
	}

	public void DoneGeneric()
	{
		state = States.idle;
		PlayRandomIdle();
	}
	public void DoneCustom()
	{
		state = States.idle;
		PlayRandomIdle();
	}

	public void PlayRandomWin()
	{
		StopAnimation();
		CancelSilly();
		PlayRandomAnimationUsingContainer(winContainer, ref lastWin);
		state = States.win;
	}
	
	private void DoneWin()
	{
		state = States.idle;
		PlayRandomIdle();
	}

	/// <summary>
	/// Only the cursor is cleared; a playing sound and open bubbles are left alone.
	/// </summary>
	private void StopAnimation()
	{
		currentAnimation = null;
		currentAnimationTime = 0.0f;
		currentAnimationFrame = 0;
	}

	/// <summary>
	/// Resets the cursor to frame 0 and handles frame 0's events here, because Update only acts
	/// when the frame number changes. Eye-follow is switched off, open bubbles are skipped, and the
	/// speaker is stopped even when frame 0 has no sound.
	/// </summary>
	private void StartAnimation(SpriteAnimation animation)
	{		
		if (animation == null)
		{
			Debug.Log("Attempting to start null animation!");
			return;
		}
		
		currentAnimation = animation;
		currentAnimationTime = 0.0f;
		currentAnimationFrame = 0;
		eyeFollow = false;
		
		foreach(Transform child in textBubblesContainer)
		{
			child.SendMessage("Skip");
		}
		
		// instantiate the text bubble now if the first entry is something
		if (animation.textToDisplay.Length > 0 && animation.textToDisplay[0] != "")
		{
			TextBubble bubble = Instantiate(animation.bubblePrefab) as TextBubble;
			bubble.transform.parent = textBubblesContainer;
			bubble.Set(characterBubbleOrigin, animation.textToDisplay[0], animation.TotalDurationOfTextAtIndex(0));			
		}
		
		if (animation.messagee != null && animation.messagesToMessagee.Length > 0 && animation.messagesToMessagee[0] != "")
		{
			animation.messagee.BroadcastMessage(animation.messagesToMessagee[0], gameObject); 			
		}
		
		characterSpeaker.Stop();
		if (animation.sounds.Length > 0 && animation.sounds[0] != null)
		{
			characterSpeaker.clip = animation.sounds[0];
			characterSpeaker.Play();
		}
	}
	
	private void CloseAllCharacterTextBubbles()
	{
		// Scans every TextBubble in the scene and destroys only those anchored to this character's
		// bubble origin.
		Object[] bubbles = FindObjectsOfType(typeof(TextBubble));
		foreach (TextBubble bubble in bubbles)
		{
			if (bubble.thingToTrack == characterBubbleOrigin)
			{
				Destroy(bubble.gameObject);				
			}
		}
	}
	
	void OnApplicationQuit ()
	{
		// Drops the cached instance when the application quits.
		s_Instance = null;
	}
	
	/// <summary>
	/// On reaching below 1 the countdown is reseeded before the idle check, so a busy character
	/// loses that trigger. E.g. counter 2: the first call leaves 1, the second reaches 0, reseeds
	/// and reacts only if idle.
	/// </summary>
	public void MadeGoodMove()
	{
		goodMovesUntilAction--;
		if (goodMovesUntilAction < 1)
		{
			goodMovesUntilAction = (int)goodMovesBetweenCharacterAction.random;
			if (State != States.idle && State != States.invokingSilly)
			{
				return;
			}
			PlayRandomGoodMove();
		}
	}
	/// <summary>
	/// Same countdown pattern as MadeGoodMove, for bad moves.
	/// </summary>
	public void MadeBadMove()
	{
		badMovesUntilAction--;
		if (badMovesUntilAction < 1)
		{
			badMovesUntilAction = (int)badMovesBetweenCharacterAction.random;
			if (State != States.idle && State != States.invokingSilly)
			{
				return;
			}
			PlayRandomBadMove();
		}
	}
	/// <summary>
	/// Same countdown pattern, for indifferent moves.
	/// </summary>
	public void MadeIndifferentMove()
	{
		indifferentMovesUntilAction--;
		if (indifferentMovesUntilAction < 1)
		{
			indifferentMovesUntilAction = (int)indifferentMovesBetweenCharacterAction.random;
			if (State != States.idle && State != States.invokingSilly)
			{
				return;
			}
			PlayRandomIndifferentMove();
		}
	}
	/// <summary>
	/// Same countdown pattern, for excellent moves.
	/// </summary>
	public void MadeExcellentMove()
	{
		excellentMovesUntilAction--;
		if (excellentMovesUntilAction < 1)
		{
			excellentMovesUntilAction = (int)excellentMovesBetweenCharacterAction.random;
			if (State != States.idle && State != States.invokingSilly)
			{
				return;
			}
			PlayRandomExcellentMove();
		}
	}
	
	
	// Eye Follow
	private bool eyeFollow = false;
	/// <summary>
	/// Takes effect on the next Update; any later StartAnimation turns it off again.
	/// </summary>
	public void StartEyeFollow()
	{
		eyeFollow = true;
	}
	
	public void StopEyeFollow()
	{
		eyeFollow = false;
	}
	
	/// <summary>
	/// Gaze textures chosen by EyeFollowTexture: eyeFollowCrossed and eyeFollowMM by distance, the
	/// other eight by direction.
	/// </summary>
	public Texture2D eyeFollowUR;
	public Texture2D eyeFollowMR;
	public Texture2D eyeFollowLR;
	public Texture2D eyeFollowLM;
	public Texture2D eyeFollowLL;
	public Texture2D eyeFollowML;
	public Texture2D eyeFollowUL;
	public Texture2D eyeFollowUM;
	public Texture2D eyeFollowMM;
	public Texture2D eyeFollowCrossed;
	
	public Transform centerOfFace;
	/// <summary>
	/// World-space distance from centerOfFace: within half of it eyeFollowCrossed is shown, within
	/// all of it eyeFollowMM.
	/// </summary>
	public float faceRadius = 0.5f;
	
	/// <summary>
	/// Last child index per container name for the string overload of
	/// PlayRandomAnimationUsingContainer; values are stored as boxed ints.
	/// </summary>
	private Hashtable lastUsedTable = new Hashtable();

	
	private Texture2D EyeFollowTexture()
	{
		// Projecting the face gives its screen depth; putting the mouse x and y in its place and
		// unprojecting puts the mouse at the face's depth from the camera, so the distance below
		// is in world units.
		Vector3 myPoint = Camera.main.WorldToScreenPoint(centerOfFace.position);
		myPoint.x = Input.mousePosition.x;
		myPoint.y = Input.mousePosition.y;
		Vector3 mouseWorldPoint = Camera.main.ScreenToWorldPoint(myPoint);
		
		float distance = (centerOfFace.position - mouseWorldPoint).magnitude;
		
		if (distance < faceRadius/2.0f)
		{
			return eyeFollowCrossed;				
		}
		else if (distance < faceRadius)
		{
				return eyeFollowMM;				
		}
		else
		{
			Vector3 pointDiff = centerOfFace.position - mouseWorldPoint;	
	
			// the orientation of the mouse relative to the center of the face
			float angle = Mathf.Atan2(pointDiff.x,pointDiff.y)  * Mathf.Rad2Deg + 180 + 22.5f;
			while (angle < 0.0f)
			{
				angle += 360;
			}
			while (angle > 360.0f)
			{
				angle -= 360.0f;
			}
			// The % 8 maps an angle of exactly 360 back to sector 0.
			int sector = ((int)(angle/45.0f)) % 8;	
			
			switch (sector)
			{
			case 0:
					return eyeFollowUM;
			case 1:
					return eyeFollowUR;
			case 2:
					return eyeFollowMR;
			case 3:
				return eyeFollowLR;
			case 4:
				return eyeFollowLM;
			case 5:
				return eyeFollowLL;
			case 6:
				return eyeFollowML;
			case 7:
				return eyeFollowUL;
			default:
				return eyeFollowMM;
			}		
		}
	}
}
