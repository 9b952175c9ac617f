// Stand-in for UnityEngine.PostProcessing.MotionBlurModel (Post-processing Stack v1): settings kept as data (Unity's default values).
using System;

namespace UnityEngine.PostProcessing
{
    [Serializable]
    public class MotionBlurModel : PostProcessingModel
    {
        [Serializable]
        public struct Settings
        {
            public float shutterAngle;
            public int sampleCount;

            internal static Settings Default { get { return new Settings { shutterAngle = 270f, sampleCount = 10 }; } }
        }

        [SerializeField] Settings m_Settings = Settings.Default;

        public Settings settings { get { return m_Settings; } set { m_Settings = value; } }
    }
}
