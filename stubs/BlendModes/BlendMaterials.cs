// Stand-in for BlendModes.BlendMaterials (the vendored "Blend Modes" asset, whose file is missing): one cached
// placeholder Material per (object type, render mode, blend mode), named "BlendModes/<type>/<render>/<blend>".
using System.Collections.Generic;
using UnityEngine;

namespace BlendModes
{
    public static class BlendMaterials
    {
        static readonly Dictionary<(ObjectType, RenderMode, BlendMode), Material> cache =
            new Dictionary<(ObjectType, RenderMode, BlendMode), Material>();

        // No shader exists for an unknown object type: answers null.
        public static Material GetMaterial(ObjectType objectType, RenderMode renderMode, BlendMode blendMode)
        {
            if (objectType == ObjectType.Unknown) return null;
            var key = (objectType, renderMode, blendMode);
            Material mat;
            if (!cache.TryGetValue(key, out mat) || mat == null)
            {
                mat = new Material();
                mat.name = "BlendModes/" + objectType + "/" + renderMode + "/" + blendMode;
                cache[key] = mat;
            }
            return mat;
        }
    }
}
