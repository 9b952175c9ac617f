// Stand-in for UnityEngine.Mesh and MeshFilter (Unity engine): a mesh keeps its vertices (copied in and out, as Unity does),
// which Renderer.bounds reads through the MeshFilter.

namespace UnityEngine
{
    public class Mesh : Object
    {
        [SerializeField] Vector3[] m_Vertices = new Vector3[0];

        public Mesh() { }

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
        // Nothing reads normals, uv, triangles or bounds back (there is no renderer): they are taken and dropped.
        public Vector3[] normals { set { } }
        public Vector2[] uv { set { } }
        public int[] triangles { set { } }

        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;

        public Mesh sharedMesh { get { return m_Mesh; } }
        // Nothing reads MeshFilter.mesh, so its copy-once getter is not needed: setting it sets the shared mesh.
        public Mesh mesh { set { m_Mesh = value; } }
    }
}
