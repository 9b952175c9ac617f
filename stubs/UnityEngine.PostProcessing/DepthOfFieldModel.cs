// Stand-in for UnityEngine.PostProcessing.DepthOfFieldModel (Post-processing Stack v1): settings kept as data (Unity's default values).
using System;

namespace UnityEngine.PostProcessing
{
    [Serializable]
    public class DepthOfFieldModel : PostProcessingModel
    {
        [Serializable]
        public struct Settings
        {
            /// <summary>
            /// Unity's Settings also holds useCameraFov and kernelSize, which this stub leaves out.
            /// </summary>
            public float focusDistance;
            public float aperture;
            public float focalLength;

            internal static Settings Default { get { return new Settings { focusDistance = 10f, aperture = 5.6f, focalLength = 50f }; } }
        }

        [SerializeField] Settings m_Settings = Settings.Default;

        public Settings settings { get { return m_Settings; } set { m_Settings = value; } }
    }
}
