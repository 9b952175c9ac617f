// Stand-in for UnityEngine.Physics and Physics2D (Unity engine): queries against a scene with no colliders in it, so a
// ray hits nothing and no overlap is found.
namespace UnityEngine
{
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default; return false; }
    }

    public static class Physics2D
    {
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) { return null; }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) { return default; }
        public static bool IsTouchingLayers(Collider2D collider, int layerMask) { return false; }
    }
}
