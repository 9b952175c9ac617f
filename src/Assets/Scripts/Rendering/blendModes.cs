using UnityEngine;

namespace BlendModes
{
    /// <summary>
    /// Select the rendering method. Each one has its own pros and cons.
    /// </summary>
    public enum RenderMode
    {
        /// <summary>
        /// Numbered by position; inserting or reordering members shifts later values.
        /// </summary>
        Grab,
        UnifiedGrab,
        Framebuffer
    }

    /// <summary>
    /// Select the object type the shader should be applied to.
    /// 
    /// https://docs.unity3d.com/Manual/SL-BuiltinShaderDefines.html
    /// </summary>
    public enum ObjectType
    {
        /// <summary>
        /// Listed first, so value 0 and the default of any field left unset.
        /// </summary>
        Unknown,
        UIDefault,
        UIDefaultFont,
        SpriteDefault,
        MeshDefault,
        ParticleDefault,
    }
}
