// Stand-in for UnityEngine.PostProcessing.BloomModel (Post-processing Stack v1): settings kept as data (Unity's
// default values).
using System;

namespace UnityEngine.PostProcessing
{
    [Serializable]
    public class BloomModel : PostProcessingModel
    {
        [Serializable]
        public struct BloomSettings
        {
            /// <summary>
            /// Unity's BloomSettings also has antiFlicker; this stub keeps only these four values.
            /// </summary>
            public float intensity;
            public float threshold;
            public float softKnee;
            public float radius;
        }

        [Serializable]
        public struct Settings
        {
            public BloomSettings bloom;

            internal static Settings Default
            {
                get { return new Settings { bloom = new BloomSettings { intensity = 0.5f, threshold = 1.1f, softKnee = 0.5f, radius = 4f } }; }
            }
        }

        [SerializeField] Settings m_Settings = Settings.Default;

        public Settings settings { get { return m_Settings; } set { m_Settings = value; } }
    }
}
