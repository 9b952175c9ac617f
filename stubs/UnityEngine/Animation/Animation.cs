// Stand-in for UnityEngine.Animation and AnimationClip (Unity engine, legacy animation): the component keeps its default
// clip and its clips by name. Nothing is animated.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public AnimationClip() { }
    }

    public class Animation : Behaviour
    {
        [SerializeField] AnimationClip m_Animation;
        [SerializeField] AnimationClip[] m_Animations = new AnimationClip[0];

        public AnimationClip clip { get { return m_Animation; } set { m_Animation = value; } }

        public AnimationClip GetClip(string name)
        {
            foreach (var c in m_Animations) if (c != null && c.name == name) return c;
            return m_Animation != null && m_Animation.name == name ? m_Animation : null;
        }
    }
}
