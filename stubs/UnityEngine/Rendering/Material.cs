// Stand-in for UnityEngine.Material and UnityEngine.Shader (Unity engine): a material keeps the property values it is given by
// name and answers them back; HasProperty answers only names that were set. The shader is a named placeholder.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        internal Shader() { }
        internal Shader(string name) { this.name = name; }
        /// <summary>
        /// Any name gives a new shader of that name here, unlike Unity, whose Shader.Find returns
        /// null when no shader has that name.
        /// </summary>
        public static Shader Find(string name) { return new Shader(name); }
    }

    public class Material : Object
    {
        [SerializeField] Shader m_Shader;
        [SerializeField] Dictionary<string, float> floats = new Dictionary<string, float>();
        [SerializeField] Dictionary<string, Color> colors = new Dictionary<string, Color>();
        [SerializeField] Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        [SerializeField] Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        [SerializeField] Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        [SerializeField] Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        [SerializeField] Dictionary<string, Vector4[]> vectorArrays = new Dictionary<string, Vector4[]>();

        internal Material() { }
        public Material(Shader shader) { m_Shader = shader; }

        // Copies the source's shader, name and every property value.
        public Material(Material source)
        {
            name = source.name;
            m_Shader = source.m_Shader;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            vectors = new Dictionary<string, Vector4>(source.vectors);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
            scales = new Dictionary<string, Vector2>(source.scales);
            foreach (var p in source.vectorArrays) vectorArrays[p.Key] = (Vector4[])p.Value.Clone();
        }

        public Shader shader => m_Shader ?? (m_Shader = new Shader("Standard"));

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        public bool HasProperty(string name)
        {
            return floats.ContainsKey(name) || colors.ContainsKey(name) || vectors.ContainsKey(name) || textures.ContainsKey(name)
                || offsets.ContainsKey(name) || scales.ContainsKey(name) || vectorArrays.ContainsKey(name);
        }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out var v) ? v : 0f; }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { return colors.TryGetValue(name, out var v) ? v : (vectors.TryGetValue(name, out var w) ? (Color)w : default); }
        public void SetVector(string name, Vector4 value) { vectors[name] = value; }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { return textures.TryGetValue(name, out var v) ? v : null; }
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out var v) ? v : Vector2.zero; }
        public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }
        public void SetVectorArray(string name, List<Vector4> values) { vectorArrays[name] = values.ToArray(); }
    }
}
