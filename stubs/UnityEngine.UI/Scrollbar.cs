// Stand-in for UnityEngine.UI.Scrollbar (Unity UI): a value kept within 0..1.
namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        [SerializeField] float m_Value;

        /// <summary>
        /// No onValueChanged call here, unlike Unity's Scrollbar.
        /// </summary>
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
    }
}
