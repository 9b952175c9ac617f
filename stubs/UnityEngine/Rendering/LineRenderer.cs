// Stand-in for UnityEngine.LineRenderer and TrailRenderer (Unity engine): keeps the line's points and the trail's time.
using System;

namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[0];

        /// <summary>
        /// This stub only lets positionCount be set; Unity's LineRenderer also lets it be read.
        /// </summary>
        public int positionCount { set { Array.Resize(ref m_Positions, Math.Max(0, value)); } }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) throw new IndexOutOfRangeException("LineRenderer.SetPosition index out of bounds!");
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= m_Positions.Length) throw new IndexOutOfRangeException("LineRenderer.GetPosition index out of bounds!");
            return m_Positions[index];
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
    }
}
