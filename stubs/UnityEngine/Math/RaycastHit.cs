// Stand-in for UnityEngine.RaycastHit (Unity engine): result of a 3D raycast (the Physics stand-in finds nothing, so it stays empty).
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; }
        public Vector3 normal { get; }
    }
}
