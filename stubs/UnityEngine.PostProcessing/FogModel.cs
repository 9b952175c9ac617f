// Stand-in for UnityEngine.PostProcessing.FogModel (Post-processing Stack v1): the game only copies whole settings
// structs from one profile to another, so Settings holds no field.
using System;

namespace UnityEngine.PostProcessing
{
    [Serializable]
    public class FogModel : PostProcessingModel
    {
        [Serializable]
        public struct Settings { }

        [SerializeField] Settings m_Settings;

        public Settings settings { get { return m_Settings; } set { m_Settings = value; } }
    }
}
