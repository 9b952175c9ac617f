// Stand-in for UnityEngine.Renderer, MeshRenderer and SkinnedMeshRenderer (Unity engine): keeps the
// materials with Unity's instancing rule (reading material/materials copies a shared material into a per-renderer
// instance once), enabled, and bounds.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        [SerializeField] internal Material[] m_Materials = new Material[0];
        // The instances this renderer made (a copied renderer does not own the original's instances).
        [NonSerialized] Material[] owned;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }

        public Material[] sharedMaterials
        {
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material material
        {
            get { return m_Materials.Length > 0 ? Instance(0) : null; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                var result = new Material[m_Materials.Length];
                for (int i = 0; i < result.Length; i++) result[i] = Instance(i);
                return result;
            }
            set { sharedMaterials = value; }
        }

        Material Instance(int i)
        {
            var shared = m_Materials[i];
            if (shared == null) return null;
            if (owned == null || owned.Length != m_Materials.Length) Array.Resize(ref owned, m_Materials.Length);
            if (ReferenceEquals(owned[i], shared)) return shared;
            var copy = new Material(shared);
            copy.name = shared.name.EndsWith(" (Instance)") ? shared.name : shared.name + " (Instance)";
            m_Materials[i] = copy;
            owned[i] = copy;
            return copy;
        }

        // World-space box: the MeshFilter's vertices through the transform when there are any, else a point at the object.
        public Bounds bounds
        {
            get
            {
                var t = transform;
                var filter = GetComponent<MeshFilter>();
                var verts = filter != null && filter.sharedMesh != null ? filter.sharedMesh.vertices : null;
                if (verts == null || verts.Length == 0) return new Bounds(t.position, Vector3.zero);
                Vector3 min = t.TransformPoint(verts[0]), max = min;
                foreach (var v in verts)
                {
                    var w = t.TransformPoint(v);
                    min = Vector3.Min(min, w); max = Vector3.Max(max, w);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
}
