// Stand-in for UnityEngine.Rigidbody and Rigidbody2D (Unity engine): bodies keep their settings and take forces into their
// velocities (impulses at once, continuous forces over one fixed step), but nothing integrates them: no physics scene.
namespace UnityEngine
{
    public enum ForceMode { Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum ForceMode2D { Impulse = 1 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public bool isKinematic;

        Vector3 Change(Vector3 f, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Impulse: return f / mass;
                case ForceMode.VelocityChange: return f;
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                default: return f * (Time.fixedDeltaTime / mass);
            }
        }

        public void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic) velocity += Change(force, mode); }
        public void AddTorque(Vector3 torque, ForceMode mode) { if (!isKinematic) angularVelocity += Change(torque, mode); }

        // Pushes away from the point, fading to nothing at the radius (0 = no falloff); upwardsModifier lowers the point.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            var offset = transform.position - (explosionPosition - Vector3.up * upwardsModifier);
            float distance = offset.magnitude;
            if (explosionRadius > 0f && distance > explosionRadius) return;
            float scale = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            var dir = distance > 1e-5f ? offset / distance : Vector3.up;
            AddForce(dir * (explosionForce * scale), mode);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        public float gravityScale = 1f;
        public bool isKinematic;

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (isKinematic) return;
            velocity += mode == ForceMode2D.Impulse ? force * (1f / mass) : force * (Time.fixedDeltaTime / mass);
        }
    }
}
