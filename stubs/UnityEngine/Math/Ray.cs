// Stand-in for UnityEngine.Ray (Unity engine): origin and normalized direction, with GetPoint.
using System;

namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 m_Origin;
        private Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

        public Vector3 origin => m_Origin;

        public Vector3 GetPoint(float distance) => m_Origin + m_Direction * distance;
    }
}
