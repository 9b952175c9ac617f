// Stand-in for UnityEngine.PostProcessing.AmbientOcclusionModel (Post-processing Stack v1): settings kept as data (Unity's default values).
using System;

namespace UnityEngine.PostProcessing
{
    [Serializable]
    public class AmbientOcclusionModel : PostProcessingModel
    {
        [Serializable]
        public struct Settings
        {
            public float intensity;
            public float radius;

            internal static Settings Default { get { return new Settings { intensity = 1f, radius = 0.3f }; } }
        }

        [SerializeField] Settings m_Settings = Settings.Default;

        public Settings settings { get { return m_Settings; } set { m_Settings = value; } }
    }
}
