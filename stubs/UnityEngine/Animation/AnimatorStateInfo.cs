// Stand-in for UnityEngine.AnimatorStateInfo (Unity engine): the name of an Animator's state.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly string stateName;

        internal AnimatorStateInfo(string name) { stateName = name; }

        // Accepts the short name or "Layer.State" on the base layer.
        public bool IsName(string name)
        {
            if (stateName == null || name == null) return false;
            return name == stateName || name == "Base Layer." + stateName;
        }
    }
}
