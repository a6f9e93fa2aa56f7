/*
 * Scales down this object's particle emitter once at Awake according to the stored quality level,
 * with cumulative halvings.
 */
using UnityEngine;

public class ParticleCountQuality : MonoBehaviour {

    public int halfAtLevel = (int)QualityLevel.Fast;
    public int quarterAtLevel = -1;

    void Awake()
    {
        int quality = QualityManager.instance.Quality;

        if (quality <= halfAtLevel)
        {
            particleEmitter.minEmission /= 2;
            particleEmitter.maxEmission /= 2;
        }

        // This halving stacks on the one above when both thresholds are met, leaving a quarter of
        // the rate; the default of -1 keeps it off for any non-negative quality.
        if (quality <= quarterAtLevel)
        {
            particleEmitter.minEmission /= 2;
            particleEmitter.maxEmission /= 2;
        }

    }
}
