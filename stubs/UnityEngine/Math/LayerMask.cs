// Stand-in for UnityEngine.LayerMask (Unity engine): a 32-bit layer mask that converts to int.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
    }
}
