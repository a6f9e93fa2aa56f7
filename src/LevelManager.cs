/*
 * Holds the current level, starting at 1. Setting Level plays the increase clip when the value
 * rises and the decrease clip when it falls, at the main camera's position. It then rewrites the
 * label from an optional game-name prefix, "Level: ", the number with group separators and the
 * postfix.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour
{
	static LevelManager s_Instance;
	
	public GUIText levelTextObject;
	
	public bool displayPrefix;
	
	public string postfix="";
	
	int level=1;
	
	public AudioClip increaseSound;
	public AudioClip decreaseSound;
	
	public static LevelManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(LevelManager)) as LevelManager;
				if (s_Instance == null)
				{
					Debug.Log("Error: There needs to be exactly one " + typeof(LevelManager).ToString() + " in the scene.");
				}
			}
			
			return s_Instance;
		}
	}
	
	public int Level {
		get {
			return level;
		}
		set {
			int preLevel=level;
			level=value;
			
			if(preLevel<value) {
				if(increaseSound!=null)
					AudioSource.PlayClipAtPoint(increaseSound, Camera.main.transform.position);
			}
			
			if(preLevel>value) {
				if(decreaseSound!=null)
					AudioSource.PlayClipAtPoint(decreaseSound, Camera.main.transform.position);
			}
			
			levelTextObject.text=(displayPrefix?GameNameManager.instance.gameName+" ":"")+"Level: "+level.ToString("N0")+postfix;
		}
	}
	
	void Start()
	{
		// Assigning the same value plays no sound but fills in the label at start.
		Level=Level; // makes sure the label is set accurately
	}
	
	void OnApplicationQuit()
	{
		s_Instance=null;
	}
}
