// Stand-in for TMPro.TMP_Text (TextMesh Pro): keeps text, enableVertexGradient and colorGradientPreset; textInfo
// answers the character count of the current text. No mesh is generated.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected bool m_enableVertexGradient;
        [SerializeField] protected TMP_ColorGradient m_fontColorGradientPreset;
        [NonSerialized] TMP_TextInfo m_textInfo;

        public virtual string text { get { return m_text; } set { m_text = value; } }
        public bool enableVertexGradient { get { return m_enableVertexGradient; } set { m_enableVertexGradient = value; } }
        public TMP_ColorGradient colorGradientPreset
        {
            get { return m_fontColorGradientPreset; }
            set { m_fontColorGradientPreset = value; }
        }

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
