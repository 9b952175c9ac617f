// Stand-in for UnityEngine.Canvas and CanvasRenderer (Unity engine): the canvas keeps its camera; the canvas renderer keeps
// the alpha that UI fades set (it starts at 1).
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class CanvasRenderer : Component
    {
        [SerializeField] float m_Alpha = 1f;

        public void SetAlpha(float alpha) { m_Alpha = alpha; }
        public float GetAlpha() { return m_Alpha; }
    }
}
