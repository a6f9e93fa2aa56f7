using UnityEngine;

/// <summary>
/// One of the character's animations, read by CharacterManager. Each frame shows its texture for
/// its time and has, in the arrays of the same index, a message sent to the messagee, a sound and
/// a text for a bubble ("" and null for none). When it ends, the follow-up animation, if any,
/// starts.
/// </summary>
public class SpriteAnimation : MonoBehaviour
{
	public Texture2D[] textures;
	public float[] times;                 // seconds each frame shows
	public GameObject messagee;
	public string[] messagesToMessagee;
	public AudioClip[] sounds;
	public string[] textToDisplay;
	public TextBubble bubblePrefab;
	public SpriteAnimation animationToStartAfterThisOneIsFinished;

	// The sum of the frames' times.
	public float Length
	{
		get
		{
			float length = 0;
			foreach (float time in times)
				length += time;
			return length;
		}
	}

	// The frame showing at the given time; past the end, the last frame.
	public int FrameAtTime(float time)
	{
		int frame = 0;
		while (frame < times.Length - 1 && time >= times[frame])
		{
			time -= times[frame];
			frame++;
		}
		return frame;
	}

	public Texture2D GetTextureAtTime(float time)
	{
		return textures[FrameAtTime(time)];
	}

	// How long the text of frame index stays up: until a frame with another text, or the end.
	public float TotalDurationOfTextAtIndex(int index)
	{
		float duration = 0;
		for (int i = index; i < times.Length && textToDisplay[i] == textToDisplay[index]; i++)
			duration += times[i];
		return duration;
	}
}
