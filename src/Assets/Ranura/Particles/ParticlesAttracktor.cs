/*
 * Pulls every live particle of this object's particle system toward AttractorTransform: each frame
 * the particles are copied out, each velocity is set to point at the attractor, and they are
 * written back.
 */
using UnityEngine;

public class ParticlesAttracktor : MonoBehaviour {

    public Transform AttractorTransform;
    public float AttractionForce;

    public ParticleSystem PS;

    private ParticleSystem.MainModule mainModule;
    private ParticleSystem.ForceOverLifetimeModule ForceOverLifeTimeModule;

    void Start ()
    {
        PS = GetComponent<ParticleSystem>();

        mainModule = PS.main;
        ForceOverLifeTimeModule = PS.forceOverLifetime;
    }
	
	void Update ()
    {
        ParticleSystem.Particle[] Particles = new ParticleSystem.Particle[PS.particleCount];

        PS.GetParticles(Particles);

        for (int i = 0; i < Particles.Length; i++)
        {
            ParticleSystem.Particle p = Particles[i];

            Vector3 Direction = (AttractorTransform.position - p.position).normalized;

            // Velocity is replaced, not added to, so speed stays at AttractionForce at any
            // distance; a particle exactly on the attractor gets zero velocity.
            p.velocity = Direction * AttractionForce;

            Particles[i] = p;
        }

        PS.SetParticles(Particles, Particles.Length);
    }
}
