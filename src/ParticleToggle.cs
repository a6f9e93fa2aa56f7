using UnityEngine;

/// <summary>
/// "Toggle" switches the particle emitter on this object on or off: fireworks, the new-game effect
/// and the lightning.
/// </summary>
public class ParticleToggle : MonoBehaviour
{
	void Toggle(bool on)
	{
		particleEmitter.emit = on;
	}
}
