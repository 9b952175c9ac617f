// Stand-in for UnityEngine.AnimatorStateInfo (Unity engine): the name of an Animator's state and how long it has run.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        // Every stand-in state lasts one second (there are no clips to measure).
        internal const float StateLength = 1f;

        readonly string stateName;
        readonly float time;

        internal AnimatorStateInfo(string name, float normalizedTime) { stateName = name; time = normalizedTime; }

        // Accepts the short name or "Layer.State" on the base layer.
        public bool IsName(string name)
        {
            if (stateName == null || name == null) return false;
            return name == stateName || name == "Base Layer." + stateName;
        }

        public float normalizedTime => time;
        public float length => stateName == null ? 0f : StateLength;
    }
}
