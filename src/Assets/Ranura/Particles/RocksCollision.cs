/*
 * Spawns dust where rocks from RockLauncher hit something. Unity calls OnParticleCollision with
 * the object that was hit, its collision events are gathered into one reused list, and each fast
 * enough hit moves CollisionDust to the hit point, faces it along the surface normal and emits
 * DustEmitAmount particles.
 */
using System.Collections.Generic;
using UnityEngine;

public class RocksCollision : MonoBehaviour
{
    public ParticleSystem RockLauncher;
    public ParticleSystem CollisionDust;
    List<ParticleCollisionEvent> collisionEvents;

    public int DustEmitAmount = 10;
    public float MinimumVelocityToEmit = 2.0f;

    void Start ()
    {
        collisionEvents = new List<ParticleCollisionEvent>();
    }

    void Update ()
    {
        
    }

    void OnParticleCollision(GameObject other)
    {
        RockLauncher.GetCollisionEvents(other, collisionEvents);

        for (int i = 0; i < collisionEvents.Count; i++)
        {
            EmitAtLocation(collisionEvents[i]);
        }
    }

    void EmitAtLocation(ParticleCollisionEvent particleCollisionEvent)
    {
        // Compares squared speed, so the default of 2.0 lets through hits at about 1.41 units per
        // second or more.
        if (particleCollisionEvent.velocity.sqrMagnitude >= MinimumVelocityToEmit)
        {
            CollisionDust.transform.position = particleCollisionEvent.intersection;
            CollisionDust.transform.rotation = Quaternion.LookRotation(particleCollisionEvent.normal);
            CollisionDust.Emit(DustEmitAmount);
        }
        else
        {
            return;
        }
    }
}
