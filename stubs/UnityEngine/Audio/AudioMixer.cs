// Stand-in for UnityEngine.Audio.AudioMixer and AudioMixerGroup (Unity engine): a mixer keeps the
// exposed parameter values it is given and answers them back; a group reaches its mixer.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        [SerializeField] Dictionary<string, float> parameters = new Dictionary<string, float>();

        internal AudioMixer() { }

        public bool SetFloat(string name, float value)
        {
            if (string.IsNullOrEmpty(name)) return false;
            parameters[name] = value;
            return true;
        }

        // False (and 0) for a parameter nobody has set.
        public bool GetFloat(string name, out float value)
        {
            if (name != null && parameters.TryGetValue(name, out value)) return true;
            value = 0f;
            return false;
        }
    }

    public class AudioMixerGroup : Object
    {
        [SerializeField] AudioMixer m_AudioMixer;

        internal AudioMixerGroup() { }

        // A placeholder group gets a mixer of its own on first use.
        public AudioMixer audioMixer => m_AudioMixer ?? (m_AudioMixer = new AudioMixer { name = name + " Mixer" });
    }
}
