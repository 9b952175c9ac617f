// Stand-in for UnityEngine.PostProcessing.PostProcessingModel (Post-processing Stack v1): base of the effect models,
// an on/off switch (off by default).
using System;

namespace UnityEngine.PostProcessing
{
    [Serializable]
    public abstract class PostProcessingModel
    {
        [SerializeField] bool m_Enabled;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }
}
