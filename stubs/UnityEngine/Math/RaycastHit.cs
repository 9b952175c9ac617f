// Stand-in for UnityEngine.RaycastHit (Unity engine): result of a 3D raycast, filled in by the Physics stand-in.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 normal { get; set; }
    }
}
