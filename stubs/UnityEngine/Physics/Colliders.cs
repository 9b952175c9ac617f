// Stand-in for UnityEngine's colliders, 3D and 2D (Unity engine): shapes that keep their settings. There is no physics
// scene, so they never collide and no trigger or collision message is sent.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class SphereCollider : Collider { }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D { }
    public class PolygonCollider2D : Collider2D { }
}
