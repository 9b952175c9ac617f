// Stand-in for TMPro.TMP_Text (TextMesh Pro): keeps text; textInfo answers the character count of the current text.
// enableVertexGradient and colorGradientPreset are only set (nothing reads them back). No mesh is generated.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [NonSerialized] TMP_TextInfo m_textInfo;

        public virtual string text { get { return m_text; } set { m_text = value; } }
        public bool enableVertexGradient;
        public TMP_ColorGradient colorGradientPreset;

        public TMP_TextInfo textInfo
        {
            get
            {
                if (m_textInfo == null) m_textInfo = new TMP_TextInfo();
                m_textInfo.characterCount = m_text == null ? 0 : m_text.Length;
                return m_textInfo;
            }
        }
    }
}
