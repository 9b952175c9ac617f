// Stand-in for UnityEngine.ParticleSystem (Unity engine): play state (Play/Stop/Clear reach child systems too, as in
// Unity), a clock that ends a non-looping system after startDelay + duration + startLifetime, and a plain CPU particle list
// (emitted by rateOverTime and Emit, aged and moved each frame) behind particleCount and Get/SetParticles. Nothing is drawn.
// Modules are structs that point back at the system, so `var m = ps.main; m.duration = 2;` writes through.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1 }
    public enum ParticleSystemShapeType { MeshRenderer = 13 }

    public partial class ParticleSystem : Component, ITickable
    {
        // Module settings, one plain class per module (fields named as the module's properties).
        [Serializable] internal class MainData
        {
            public float duration = 5f;
            public bool loop = true;
            public bool playOnAwake = true;
            public MinMaxCurve startDelay = 0f;
            public MinMaxCurve startLifetime = 5f;
            public MinMaxCurve startSpeed = 5f;
            public MinMaxGradient startColor = Color.white;
            public ParticleSystemSimulationSpace simulationSpace = ParticleSystemSimulationSpace.Local;
            public float simulationSpeed = 1f;
            public int maxParticles = 1000;
        }
        [Serializable] internal class EmissionData { public bool enabled = true; public MinMaxCurve rateOverTime = 10f; }
        [Serializable] internal class VelocityData { public MinMaxCurve x = 0f, y = 0f, z = 0f; }
        [Serializable] internal class NoiseData
        {
            public bool enabled;
            public float frequency = 0.5f;
            public MinMaxCurve scrollSpeed = 0f;
            public MinMaxCurve strength = 1f, strengthX = 1f, strengthY = 1f, strengthZ = 1f;
        }
        [Serializable] internal class CollisionData { public Transform[] planes = new Transform[0]; }
        [Serializable] internal class TrailData { public bool enabled; public MinMaxCurve lifetime = 1f; }

        [SerializeField] internal MainData mainModule = new MainData();
        [SerializeField] internal EmissionData emissionModule = new EmissionData();
        [SerializeField] internal VelocityData velocityModule = new VelocityData();
        [SerializeField] internal NoiseData noiseModule = new NoiseData();
        [SerializeField] internal CollisionData collisionModule = new CollisionData();
        [SerializeField] internal TrailData trailModule = new TrailData();

        enum State { Stopped, Playing }
        [NonSerialized] State state;
        [NonSerialized] float elapsed;
        [NonSerialized] float emitDebt;
        [NonSerialized] List<Particle> particles;

        List<Particle> Particles => particles ?? (particles = new List<Particle>());

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule();
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);
        public NoiseModule noise => new NoiseModule(this);
        public CollisionModule collision => new CollisionModule(this);
        public TrailModule trails => new TrailModule(this);
        public ForceOverLifetimeModule forceOverLifetime => new ForceOverLifetimeModule();

        public bool isPlaying => state == State.Playing;
        // Nothing pauses a system here (the game never calls Pause).
        public bool isPaused => false;
        public int particleCount => Particles.Count;

        // This system and the (active) systems below it.
        List<ParticleSystem> WithChildren()
        {
            var list = new List<ParticleSystem> { this };
            if (gameObject != null)
                foreach (var ps in GetComponentsInChildren<ParticleSystem>())
                    if (!ReferenceEquals(ps, this)) list.Add(ps);
            return list;
        }

        public void Play() { foreach (var ps in WithChildren()) ps.PlaySelf(); }

        void PlaySelf()
        {
            if (state == State.Stopped) { elapsed = 0f; emitDebt = 0f; }
            state = State.Playing;
            Engine.AddTickable(this);
        }

        // Stops emitting; the particles already out live on until their lifetime ends.
        public void Stop() { foreach (var ps in WithChildren()) { ps.state = State.Stopped; ps.elapsed = 0f; } }

        public void Clear() { foreach (var ps in WithChildren()) ps.Particles.Clear(); }

        public void Emit(int count)
        {
            for (int i = 0; i < count && Particles.Count < mainModule.maxParticles; i++) Particles.Add(NewParticle());
            Engine.AddTickable(this);
        }

        /// <summary>
        /// Each particle starts at the system's origin, moving straight along its forward axis at
        /// the startSpeed constant. Nothing reads the shape module, so particles are not spread out
        /// as Unity's default cone shape spreads them.
        /// </summary>
        Particle NewParticle()
        {
            bool world = mainModule.simulationSpace == ParticleSystemSimulationSpace.World;
            var t = transform;
            return new Particle
            {
                position = world ? t.position : Vector3.zero,
                velocity = (world ? t.forward : Vector3.forward) * mainModule.startSpeed.constant,
                remainingLifetime = mainModule.startLifetime.constant,
            };
        }

        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, Particles.Count);
            Particles.CopyTo(0, particles, 0, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            var list = Particles;
            list.Clear();
            for (int i = 0; i < Math.Min(size, particles.Length) && list.Count < mainModule.maxParticles; i++) list.Add(particles[i]);
            Engine.AddTickable(this);
        }

        internal override void OnStandInAttached()
        {
            if (mainModule.playOnAwake && gameObject.activeInHierarchy) PlaySelf();
        }

        // Particle time is game time (scaled), multiplied by simulationSpeed.
        void ITickable.Tick()
        {
            if (state == State.Stopped && Particles.Count == 0) { Engine.RemoveTickable(this); return; }
            if (gameObject == null || !gameObject.activeInHierarchy) return;
            float dt = Time.deltaTime * mainModule.simulationSpeed;

            var list = Particles;
            // The velocity-over-lifetime values always drift every particle, because the module
            // here has no enabled switch, unlike Unity, where they act only once the module is
            // enabled. Noise, collision and gravity never move particles in this loop.
            var drift = new Vector3(velocityModule.x.constant, velocityModule.y.constant, velocityModule.z.constant);
            for (int i = list.Count - 1; i >= 0; i--)
            {
                var p = list[i];
                p.remainingLifetime -= dt;
                if (p.remainingLifetime <= 0f) { list.RemoveAt(i); continue; }
                p.position += (p.velocity + drift) * dt;
                list[i] = p;
            }

            if (state != State.Playing) return;
            elapsed += dt;
            float delay = mainModule.startDelay.constant, duration = mainModule.duration;
            float t = elapsed - delay;
            if (emissionModule.enabled && t >= 0f && (mainModule.loop || t < duration))
            {
                emitDebt += emissionModule.rateOverTime.constant * dt;
                int n = (int)emitDebt;
                emitDebt -= n;
                for (int i = 0; i < n && list.Count < mainModule.maxParticles; i++) list.Add(NewParticle());
            }
            if (!mainModule.loop && elapsed >= delay + duration + mainModule.startLifetime.constant)
            {
                state = State.Stopped;
                elapsed = 0f;
            }
        }
    }
}
