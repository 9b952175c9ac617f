// Stand-in for UnityEngine.UI.Image (Unity UI): keeps sprite, fillAmount (clamped to 0..1); preserveAspect is only set and
// SetNativeSize does nothing (placeholder sprites have no size).
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public bool preserveAspect;
        public void SetNativeSize() { }
    }
}
