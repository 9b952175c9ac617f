// Stand-in for UnityEngine.ParticleSystem's nested types (Unity engine): the module structs (each points back at its
// system, so a copied-out module writes through), MinMaxCurve / MinMaxGradient (constant mode) and Particle.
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
            public bool loop { get { return D.loop; } set { D.loop = value; } }
            public bool playOnAwake { get { return D.playOnAwake; } set { D.playOnAwake = value; } }
            public float startDelayMultiplier { get { return D.startDelay.constant; } set { D.startDelay = value; } }
            public float startLifetimeMultiplier { get { return D.startLifetime.constant; } set { D.startLifetime = value; } }
            public float startSpeedMultiplier { get { return D.startSpeed.constant; } set { D.startSpeed = value; } }
            public float startSizeMultiplier { get { return D.startSize.constant; } set { D.startSize = value; } }
            public MinMaxCurve startRotationZ { get { return D.startRotationZ; } set { D.startRotationZ = value; } }
            public MinMaxGradient startColor { get { return D.startColor; } set { D.startColor = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return D.simulationSpace; } set { D.simulationSpace = value; } }
            public float simulationSpeed { get { return D.simulationSpeed; } set { D.simulationSpeed = value; } }
            public int maxParticles { get { return D.maxParticles; } set { D.maxParticles = Math.Max(0, value); } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            EmissionData D => ps.emissionModule;

            public bool enabled { get { return D.enabled; } set { D.enabled = value; } }
            public MinMaxCurve rateOverTime { get { return D.rateOverTime; } set { D.rateOverTime = value; } }
            public float rateOverTimeMultiplier { get { return D.rateOverTime.constant; } set { D.rateOverTime = value; } }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            ShapeData D => ps.shapeModule;

            public ParticleSystemShapeType shapeType { get { return D.shapeType; } set { D.shapeType = value; } }
            public MeshRenderer meshRenderer { get { return D.meshRenderer; } set { D.meshRenderer = value; } }
            public SkinnedMeshRenderer skinnedMeshRenderer { get { return D.skinnedMeshRenderer; } set { D.skinnedMeshRenderer = value; } }
            public Vector3 scale { get { return D.scale; } set { D.scale = value; } }
        }

        public struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal VelocityOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            VelocityData D => ps.velocityModule;

            public float xMultiplier { get { return D.x.constant; } set { D.x = value; } }
            public float yMultiplier { get { return D.y.constant; } set { D.y = value; } }
            public float zMultiplier { get { return D.z.constant; } set { D.z = value; } }
        }

        public struct NoiseModule
        {
            readonly ParticleSystem ps;
            internal NoiseModule(ParticleSystem ps) { this.ps = ps; }
            NoiseData D => ps.noiseModule;

            public bool enabled { get { return D.enabled; } set { D.enabled = value; } }
            public float frequency { get { return D.frequency; } set { D.frequency = value; } }
            public MinMaxCurve scrollSpeed { get { return D.scrollSpeed; } set { D.scrollSpeed = value; } }
            public float strengthMultiplier { get { return D.strength.constant; } set { D.strength = value; } }
            public MinMaxCurve strengthX { get { return D.strengthX; } set { D.strengthX = value; } }
            public float strengthXMultiplier { get { return D.strengthX.constant; } set { D.strengthX = value; } }
            public MinMaxCurve strengthY { get { return D.strengthY; } set { D.strengthY = value; } }
            public float strengthYMultiplier { get { return D.strengthY.constant; } set { D.strengthY = value; } }
            public MinMaxCurve strengthZ { get { return D.strengthZ; } set { D.strengthZ = value; } }
            public float strengthZMultiplier { get { return D.strengthZ.constant; } set { D.strengthZ = value; } }
        }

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

            public bool enabled { get { return D.enabled; } set { D.enabled = value; } }
            public float lifetimeMultiplier { get { return D.lifetime.constant; } set { D.lifetime = value; } }
        }

        // Only named by the game; there is no force setting to keep.
        public struct ForceOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal ForceOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
        }
    }
}
