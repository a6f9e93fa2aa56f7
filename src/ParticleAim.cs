using UnityEngine;

/// <summary>
/// Aims a lightning emitter: "SetTarget" keeps the target, and while the emitter is on its particles
/// are sent toward the target each frame, fast enough to reach it in a second.
/// </summary>
public class ParticleAim : MonoBehaviour
{
	Transform target;

	void SetTarget(Transform newTarget)
	{
		target = newTarget;
	}

	void Update()
	{
		if (particleEmitter.emit && target != null)
			particleEmitter.worldVelocity = target.position - transform.position;
	}
}
