/*
 * Runs one of four pads. A click or the key named m_ButtonName blinks the pad and reports its
 * noteNumber, but only while EchoManager awaits input in the Playing state. Blink sets brightness
 * to 1, and Update eases it back toward 0, mapping it to illumination, alpha and light color.
 * LateUpdate applies that color to the fallbacks and pins them at their starting offsets. MixEm
 * slides the pad to the next saved position and stores its left neighbour's key for
 * UpdateButtonString.
 */
using System.Collections;
using UnityEngine;

public class EchoButton : MonoBehaviour
{
	private const float minColor = 0.3f;
	private const float maxColor = 0.5f;
	public string m_ButtonName = "up";
	public Light[] m_Lights;
	public Renderer[] m_Fallbacks;
	public bool m_Pressed;

	public int noteNumber;
	private int currentPositionIndex;
	public EchoButton planetToTheLeft;
	private Color minLight;
	private Color maxLight;

	private float brightness;
	private Vector3[] fallBackOffsets;
	
	private float mixEmTravelLength = 0.75f;
	
	
	public float minGlow = 0.06f;
	public float maxGlow = 0.63f;
	private string buttonNameToSwitchTo = "";
	
	
	
	private void Start()
	{
		currentPositionIndex = noteNumber;
		maxLight = m_Lights[0].color;
		// Start needs at least one light, and the dim end of the fade is a third of the first
		// light's color.
		minLight = maxLight * 0.33f;
		fallBackOffsets = new Vector3[m_Fallbacks.Length];
		for (int i = 0; i < fallBackOffsets.Length; i++)
		{
			// Offsets are captured once, so the fallbacks keep this layout however the pad later
			// moves.
			fallBackOffsets[i] = m_Fallbacks[i].transform.position - transform.position;
		}
	}
	
	public void Blink()
	{
		brightness = 1;
		audio.PlayOneShot(audio.clip, 1f);
	}	
	
	public void BlinkQuietly()
	{
		brightness = 1;
	}
		
	
	private void OnMouseDown()
	{
		PlayerPressed();
	}
	
	private void PlayerPressed()
	{
		if (EchoManager.instance.AwaitingInput && StateManager.instance.State == States.Playing) {
			this.Blink();
			EchoManager.instance.Note(noteNumber);
		}
	}

	
	
	
	private void Update ()
	{
		if (Input.GetKeyDown(m_ButtonName)) {
			PlayerPressed();
		}
		brightness = Mathfx.Sinerp(brightness, 0, Time.deltaTime*2f);
		// At brightness 1 the gray is 0.5 and the alpha is 0.63; at 0 they fall to 0.3 and 0.06.
		float gray = Mathf.Lerp(minColor, maxColor, brightness);
		var finalColor = new Color(gray, gray, gray, 1);
		renderer.material.SetColor("_Illumination", finalColor);
		renderer.material.color = new Color(1,1,1,Mathf.Lerp(minGlow, maxGlow, brightness));
		 
		foreach (Light light in m_Lights) {
			light.color = Color.Lerp(minLight, maxLight, brightness);		
		}
	}
	
	private void LateUpdate() 
	{
		int index = 0;
		foreach (Renderer fallback in m_Fallbacks) 
		{
			fallback.material.color = Color.Lerp(minLight, maxLight, brightness);
			// Coroutine steps run before LateUpdate, so the fallbacks follow the position MixEm
			// set this frame.
			fallback.transform.position = transform.position + fallBackOffsets[index];
			index++;
		}
	}
	
	private IEnumerator MixEm()
	{
			this.currentPositionIndex++;
			// The index wraps after 3, so the pad cycles through four saved positions, for example
			// from 3 back to 0.
			if (this.currentPositionIndex > 3) {
				this.currentPositionIndex = 0;
			}	
			this.buttonNameToSwitchTo = this.planetToTheLeft.m_ButtonName;
			
			var toPosition = EchoManager.instance.savedPositions[this.currentPositionIndex];
			var startPosition = this.transform.position;
			float travelTime = 0;
		
			while (travelTime < this.mixEmTravelLength) {
					this.transform.position = Vector3x.Berp(startPosition, toPosition, travelTime/mixEmTravelLength);
					travelTime += Time.deltaTime;
					this.gameObject.SendMessage("UpdateBasePosition");
					yield return 0;
			}
			// The loop ends with a fraction below 1, so the pad is snapped onto the exact target.
			this.transform.position = toPosition;
			this.gameObject.SendMessage("UpdateBasePosition", toPosition);
	}
	
	public void UpdateButtonString()
	{
		this.m_ButtonName = this.buttonNameToSwitchTo;
	}
}
