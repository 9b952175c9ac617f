// Stand-in for UnityEngine.PostProcessing.ColorGradingModel (Post-processing Stack v1): tonemapping, basic and
// channel-mixer settings kept as data (Unity's default values).
using System;

namespace UnityEngine.PostProcessing
{
    [Serializable]
    public class ColorGradingModel : PostProcessingModel
    {
        /// <summary>
        /// Only Neutral is defined, keeping its value 2; the Post-processing Stack v1 enum also has
        /// None and ACES.
        /// </summary>
        public enum Tonemapper { Neutral = 2 }

        [Serializable]
        public struct TonemappingSettings
        {
            public Tonemapper tonemapper;
            public float neutralBlackIn;
            public float neutralWhiteIn;
            public float neutralBlackOut;
            public float neutralWhiteOut;
            public float neutralWhiteLevel;
            public float neutralWhiteClip;
        }

        [Serializable]
        public struct BasicSettings
        {
            public float postExposure;
            public float temperature;
            public float tint;
            public float hueShift;
            public float saturation;
            public float contrast;
        }

        [Serializable]
        public struct ChannelMixerSettings
        {
            public Vector3 red;
            public Vector3 green;
            public Vector3 blue;
        }

        /// <summary>
        /// These settings hold no color wheels or curves, which the library's settings also carry.
        /// </summary>
        [Serializable]
        public struct Settings
        {
            public TonemappingSettings tonemapping;
            public BasicSettings basic;
            public ChannelMixerSettings channelMixer;

            internal static Settings Default
            {
                get
                {
                    return new Settings
                    {
                        tonemapping = new TonemappingSettings
                        {
                            tonemapper = Tonemapper.Neutral, neutralBlackIn = 0.02f, neutralWhiteIn = 10f,
                            neutralBlackOut = 0f, neutralWhiteOut = 10f, neutralWhiteLevel = 5.3f, neutralWhiteClip = 10f
                        },
                        basic = new BasicSettings { postExposure = 0f, temperature = 0f, tint = 0f, hueShift = 0f, saturation = 1f, contrast = 1f },
                        channelMixer = new ChannelMixerSettings
                        {
                            red = new Vector3(1f, 0f, 0f), green = new Vector3(0f, 1f, 0f), blue = new Vector3(0f, 0f, 1f)
                        }
                    };
                }
            }
        }

        [SerializeField] Settings m_Settings = Settings.Default;

        public Settings settings { get { return m_Settings; } set { m_Settings = value; } }
    }
}
