// Stand-in for TMPro.TMP_ColorGradient (TextMesh Pro): a colour-gradient preset asset, a blank placeholder here.
using UnityEngine;

namespace TMPro
{
    public class TMP_ColorGradient : ScriptableObject
    {
        public TMP_ColorGradient() { }
    }
}
