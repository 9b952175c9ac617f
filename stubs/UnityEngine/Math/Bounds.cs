// Stand-in for UnityEngine.Bounds (Unity engine): an axis-aligned box, of which the game reads only the center.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds
    {
        public Vector3 center;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; }
    }
}
