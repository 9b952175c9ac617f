// Stand-in for UnityEngine.PostProcessing.VignetteModel (Post-processing Stack v1): settings kept as data (Unity's default values).
using System;

namespace UnityEngine.PostProcessing
{
    [Serializable]
    public class VignetteModel : PostProcessingModel
    {
        [Serializable]
        public struct Settings
        {
            /// <summary>
            /// Unity's Settings also has mode, center, mask, opacity and rounded; this stub omits
            /// them.
            /// </summary>
            public Color color;
            public float intensity;
            public float smoothness;
            public float roundness;

            internal static Settings Default { get { return new Settings { color = new Color(0f, 0f, 0f, 1f), intensity = 0.45f, smoothness = 0.2f, roundness = 1f }; } }
        }

        [SerializeField] Settings m_Settings = Settings.Default;

        public Settings settings { get { return m_Settings; } set { m_Settings = value; } }
    }
}
