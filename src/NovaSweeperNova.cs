/*
 * Plays a keyframed scale animation once: each step eases localScale from its current value to
 * scales[i] over delays[i] seconds, then snaps exactly to that target.
 */
using UnityEngine;
using System.Collections;

public class NovaSweeperNova : MonoBehaviour
{
	public Vector3[] scales;
	public float[] delays;
	
	public int[] lerpTypes;
	
	private IEnumerator Start()
	{
		for(int i=0; i<scales.Length; i++)
		{
			float delay = delays[i];
			float t = 0;
			
			Vector3 fromScale = transform.localScale;
			
			while(t < delay)
			{
				// Type 0 uses Berp, 1 Sinerp; any other value leaves the scale untouched until the
				// snap.
				switch(lerpTypes[i])
				{
					case 0:
						transform.localScale = Vector3x.Berp(fromScale, scales[i], t/delay);
						break;
					case 1:
						transform.localScale = Vector3x.Sinerp(fromScale, scales[i], t/delay);
						break;
				}
				t += Time.deltaTime;
				yield return 0;
			}
			transform.localScale = scales[i];
		}
	}
}
