// Stand-in for UnityEngine.PostProcessing.ChromaticAberrationModel (Post-processing Stack v1): settings kept as data (Unity's default values).
using System;

namespace UnityEngine.PostProcessing
{
    [Serializable]
    public class ChromaticAberrationModel : PostProcessingModel
    {
        [Serializable]
        public struct Settings
        {
            public float intensity;

            internal static Settings Default { get { return new Settings { intensity = 0.1f }; } }
        }

        [SerializeField] Settings m_Settings = Settings.Default;

        public Settings settings { get { return m_Settings; } set { m_Settings = value; } }
    }
}
