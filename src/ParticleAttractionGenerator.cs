/*
 * Creates a new attraction particle effect from the prefab for each request, aims it at a target,
 * and emits exactly the requested number of particles from a coroutine. Every system it creates is
 * tracked, so Stop can halt and destroy all of them at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleAttractionGenerator : MonoBehaviour
{
    [SerializeField]
    private GameObject particleAttractionPrefab;

    private ParticleAttraction particleAttraction;

    [SerializeField]
    private AnimationCurve EmitCurve;

    private ParticleSystem system;

    private List<ParticleSystem> onGoingParticleSystems = new List<ParticleSystem>();

    public void CreateParticleAttraction(Transform target, Vector3 from, int particleCount, ParticleAttraction.ParticleReachedTarget callbackForParticleTargetReached = null)
    {
        GameObject newParticleAttraction = Instantiate(particleAttractionPrefab);

        particleAttraction = newParticleAttraction.GetComponent<ParticleAttraction>();

        system = newParticleAttraction.GetComponent<ParticleSystem>();

        newParticleAttraction.transform.position = new Vector3(0, 0, 0);

        // Set callback
        particleAttraction.targetReachedDelegate = callbackForParticleTargetReached;

        // The target must be set before UpdatePosition, because that call runs Init and computes
        // the target position immediately.
        particleAttraction.target = target;

        particleAttraction.UpdatePosition(from);

        ParticleSystem.EmissionModule emission = system.emission;

        ParticleSystem.MinMaxCurve MinMaxRateCurve = emission.rateOverTime;

        // MinMaxCurve is a struct copy, so the rates set on it only take effect when it is
        // assigned back to rateOverTime below. The module structs themselves write through to the
        // system.
        MinMaxRateCurve.constantMax = Mathf.Max(particleCount + 10, 10);

        ParticleSystem.MainModule main = system.main;

        // The system never holds more than particleCount live particles at once.
        main.maxParticles = particleCount;

        main.duration = 1;

        MinMaxRateCurve.constantMin = Mathf.Max(particleCount + 10, 10);

        MinMaxRateCurve.constant = Mathf.Max(particleCount + 10, 10);

        emission.rateOverTime = MinMaxRateCurve;

        // Particles that have not reached the target within two seconds expire on their own.
        main.startLifetime = 2f;

        // CustomEmit does the actual emitting with Emit calls, spread over several frames.
        StartCoroutine(CustomEmit(particleCount, system));

        onGoingParticleSystems.Add(system);
    }

    public void Stop()
    {
        foreach (ParticleSystem sys in onGoingParticleSystems)
        {
            sys.Stop();
        }

        // The loop removes index 0 each time, so every tracked system's object is destroyed and
        // the list ends up empty.
        while (onGoingParticleSystems.Count > 0)
        {
            Destroy(onGoingParticleSystems[0].gameObject);
            onGoingParticleSystems.RemoveAt(0);
        }
    }

    /// <summary>
    /// Emits particleAmount particles in total, with each frame's share set by EmitCurve. The curve
    /// advances 0.01 per frame whatever the frame's duration, so the emission pattern depends on
    /// frame count, not seconds.
    /// </summary>
    IEnumerator CustomEmit(int particleAmount, ParticleSystem sys)
    {
        float time = 0;

        float particlesPerSecond = particleAmount;

        float particlesemitted = 0;

        int ceiled = 0;

        while (particlesemitted <= particleAmount)
        {
            // Ends early once Stop has destroyed the system or its object has been deactivated.
            if (sys == null || !sys.gameObject.activeInHierarchy)
                break;

            time += 0.01f;

            float emitParticles = EmitCurve.Evaluate(time)  * particlesPerSecond;

            // The last share is clamped so the running total never passes particleAmount.
            if (emitParticles + particlesemitted > particleAmount)
                emitParticles = (particleAmount - particlesemitted);

            particlesemitted += emitParticles;

            // Only whole particles can be emitted, so each frame sends the difference between the
            // rounded-up totals. With 10 particles and a curve value of 0.25, the totals 2.5, 5,
            // 7.5 and 10 round up to 3, 5, 8 and 10, emitting 3, 2, 3 and 2.
            int newCeil = (int)Mathf.Ceil(particlesemitted);

            if (newCeil != ceiled)
            {
                sys.Emit(newCeil - ceiled);
                ceiled = newCeil;
            }

            yield return null;
        }

        yield return null;

    }
}
