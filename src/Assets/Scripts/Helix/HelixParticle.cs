/*
 * Runs a particle burst along the Helix on the same object, also in edit mode. It emits
 * numParticles with the emission module off, then each frame overwrites each particle's position
 * with the helix point at the burst's progress, spreading the particles evenly by angle. Start
 * begins a burst when playOnAwake is set, and the emitBurst flag starts one by hand. At the end
 * the system stops if not looping; otherwise it bursts again either immediately or after the
 * trails have faded.
 */
using System.Collections;
using UnityEngine;

// Helix Utilization Example

[RequireComponent(typeof(Helix))]
[RequireComponent(typeof(ParticleSystem))]
[ExecuteInEditMode]
public class HelixParticle : MonoBehaviour
{
    public ParticleSystem system;
    public Helix helix;
    public int numParticles;

    public bool emitBurst;

    /// <summary>
    /// Reused buffer sized to main.maxParticles; numParticles must not exceed it, or the position
    /// loop indexes past its end.
    /// </summary>
    private ParticleSystem.Particle[] particles;

    void Start()
    {
        InitializeIfNeeded();

        if (system.main.playOnAwake)
        {
            EmitBurst();
        }
    }

    void Update()
    {
        if (emitBurst)
        {
            EmitBurst();
            emitBurst = false;
        }
    }

    private void EmitBurst()
    {
        StartCoroutine(ParticleBurstLife());
    }

    IEnumerator ParticleBurstLife()
    {
        InitializeIfNeeded();

        float elapsedTime = 0.0f;
        // Progress runs from 0 to 1 over one start lifetime; for example, a lifetime of 2 gives a
        // multiplier of 0.5, so 2 seconds at simulation speed 1.
        float timeMultiplier = 1.0f / system.main.startLifetimeMultiplier;

        // Spacing for even distribution around the helix: 4 particles sit at 0, 90, 180 and 270
        // degrees.
        float angleMult = 360f / numParticles;

        ParticleSystem.EmissionModule emission = system.emission;
        // With emission disabled, only the particles emitted by hand below exist.
        emission.enabled = false;
        system.Play();

        bool keepEmitting = true;

        for(int i = 0; i < numParticles; i++)
        {
            system.Emit(1);
        }

        while (elapsedTime < 1.0f)
        {
            // While the system is paused, progress is held and the coroutine waits.
            if (system.isPaused)
            {
                yield return null;
                continue;
            }

            if (system.isPlaying)
            {
                elapsedTime += Time.deltaTime * timeMultiplier * system.main.simulationSpeed;
                // All numParticles entries are written, but SetParticles applies only the first
                // particleAlive of them.
                int particleAlive = system.GetParticles(particles);

                for (int i = 0; i < numParticles; i++)
                {
                    ParticleSystem.NoiseModule nm = system.noise;
                    Vector3 extraNoise = Vector3.zero;

                    if (nm.enabled)
                    {
                        // With a positive scroll speed, the sine also depends on Time.time;
                        // otherwise it depends only on frequency and progress. Either way, every
                        // particle gets the same offset in a given frame.
                        if (nm.scrollSpeed.constant > 0f)
                        {
                            extraNoise = new Vector3(nm.strengthXMultiplier, nm.strengthYMultiplier, nm.strengthZMultiplier) * (Mathf.Sin(Time.time * nm.scrollSpeed.constant * nm.frequency * elapsedTime));
                        }
                        else
                        {
                            extraNoise = Vector3.one * nm.strengthMultiplier * Mathf.Sin(nm.frequency * elapsedTime);
                        }
                    }

                    Vector3 pos;

                    switch (system.main.simulationSpace)
                    {
                        case ParticleSystemSimulationSpace.World:
                            pos = helix.GetWorldPointInHelix(elapsedTime, angleMult * i) + extraNoise;
                            break;
                        case ParticleSystemSimulationSpace.Local:
                            // Subtracting transform.position cancels the position that
                            // GetLocalPointInHelix added, leaving an offset from the system's
                            // origin as local simulation space expects. Custom space is handled
                            // the same way.
                            pos = helix.GetLocalPointInHelix(elapsedTime, angleMult * i) - transform.position + extraNoise;
                            break;
                        default:
                            pos = helix.GetLocalPointInHelix(elapsedTime, angleMult * i) - transform.position + extraNoise;
                            break;
                    }

                    particles[i].position = pos;
                }

                system.SetParticles(particles, particleAlive);
            }
            else
            {
                // A system stopped from outside ends the burst at once and prevents the next
                // burst.
                elapsedTime = 1f;
                keepEmitting = false;
            }

            yield return null;
        }

        if (!system.main.loop)
        {
            system.Stop();
        }
        else if (keepEmitting)
        {
            ParticleSystem.TrailModule tm = system.trails;
            if (tm.enabled)
            {
                // Waits start lifetime times trail lifetime before the next burst; for example, 2
                // × 0.5 gives 1 second, so trails can fade first. Invoke finds the method by this
                // name string.
                Invoke("EmitBurst", (system.main.startLifetimeMultiplier * tm.lifetimeMultiplier));
            }
            else
            {
                EmitBurst();
            }
        }

    }

    private void InitializeIfNeeded()
    {
        if (system == null)
        {
            system = GetComponent<ParticleSystem>();
        }

        if (helix == null)
        {
            helix = GetComponent<Helix>();
        }

        // The buffer is recreated when maxParticles grows.
        if (particles == null || particles.Length < system.main.maxParticles)
        {
            particles = new ParticleSystem.Particle[system.main.maxParticles];
        }
    }
}
