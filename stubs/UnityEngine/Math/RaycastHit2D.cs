// Stand-in for UnityEngine.RaycastHit2D (Unity engine): result of a 2D raycast, true when something was hit.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider { get; }
        public Vector2 point { get; }
        public float distance { get; }

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }
}
