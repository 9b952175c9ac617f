// Stand-in for UnityEngine.ParticleSystem's nested types (Unity engine): the module structs (each that keeps settings points
// back at its system, so a copied-out module writes through), MinMaxCurve / MinMaxGradient (constant mode) and Particle.
using System;

namespace UnityEngine
{
    public partial class ParticleSystem
    {
        [Serializable]
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { this.constant = constant; }
            public float constant { get; set; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color) { this.color = color; }
            public Color color { get; set; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            MainData D => ps.mainModule;

            public float duration { get { return D.duration; } set { D.duration = value; } }
            public bool loop => D.loop;
            public bool playOnAwake => D.playOnAwake;
            public float startDelayMultiplier { get { return D.startDelay.constant; } set { D.startDelay = value; } }
            public float startLifetimeMultiplier { get { return D.startLifetime.constant; } set { D.startLifetime = value; } }
            public float startSpeedMultiplier { set { D.startSpeed = value; } }
            // Nothing reads the start size or rotation back (nothing is drawn).
            public float startSizeMultiplier { set { } }
            public MinMaxCurve startRotationZ { set { } }
            public MinMaxGradient startColor { get { return D.startColor; } set { D.startColor = value; } }
            public ParticleSystemSimulationSpace simulationSpace => D.simulationSpace;
            public float simulationSpeed => D.simulationSpeed;
            public int maxParticles => D.maxParticles;
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            EmissionData D => ps.emissionModule;

            public bool enabled { set { D.enabled = value; } }
            public MinMaxCurve rateOverTime { set { D.rateOverTime = value; } }
            public float rateOverTimeMultiplier => D.rateOverTime.constant;
        }

        // Particles are emitted at the system's position: nothing reads the shape back.
        public struct ShapeModule
        {
            public ParticleSystemShapeType shapeType { set { } }
            public MeshRenderer meshRenderer { set { } }
            public SkinnedMeshRenderer skinnedMeshRenderer { set { } }
            public Vector3 scale { set { } }
        }

        public struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal VelocityOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            VelocityData D => ps.velocityModule;

            public float xMultiplier { set { D.x = value; } }
            public float yMultiplier { set { D.y = value; } }
            public float zMultiplier { set { D.z = value; } }
        }

        /// <summary>
        /// The noise settings are stored and can be read back, but Tick never applies them, so
        /// particle motion gets no noise, unlike Unity with noise enabled.
        /// </summary>
        public struct NoiseModule
        {
            readonly ParticleSystem ps;
            internal NoiseModule(ParticleSystem ps) { this.ps = ps; }
            NoiseData D => ps.noiseModule;

            public bool enabled => D.enabled;
            public float frequency => D.frequency;
            public MinMaxCurve scrollSpeed => D.scrollSpeed;
            public float strengthMultiplier => D.strength.constant;
            public MinMaxCurve strengthX { set { D.strengthX = value; } }
            public float strengthXMultiplier => D.strengthX.constant;
            public MinMaxCurve strengthY { set { D.strengthY = value; } }
            public float strengthYMultiplier => D.strengthY.constant;
            public MinMaxCurve strengthZ { set { D.strengthZ = value; } }
            public float strengthZMultiplier => D.strengthZ.constant;
        }

        /// <summary>
        /// The planes are stored, but Tick never tests particles against them, so no particle
        /// bounces off or dies at a plane as it can in Unity.
        /// </summary>
        public struct CollisionModule
        {
            readonly ParticleSystem ps;
            internal CollisionModule(ParticleSystem ps) { this.ps = ps; }

            // Unity allows up to six planes.
            public void SetPlane(int index, Transform transform)
            {
                if (index < 0 || index >= 6) throw new IndexOutOfRangeException("plane index out of range");
                var data = ps.collisionModule;
                if (data.planes.Length <= index) Array.Resize(ref data.planes, index + 1);
                data.planes[index] = transform;
            }
        }

        public struct TrailModule
        {
            readonly ParticleSystem ps;
            internal TrailModule(ParticleSystem ps) { this.ps = ps; }
            TrailData D => ps.trailModule;

            public bool enabled => D.enabled;
            public float lifetimeMultiplier => D.lifetime.constant;
        }

        // Only named by the game; there is no force setting to keep.
        public struct ForceOverLifetimeModule { }
    }
}
