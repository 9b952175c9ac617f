// Stand-in for UnityEngine.Collision and Collision2D (Unity engine): what a collision message would carry. No physics
// scene runs, so the stand-in never makes one.
namespace UnityEngine
{
    public class Collision { }

    public class Collision2D
    {
        public Collider2D collider { get; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
    }
}
