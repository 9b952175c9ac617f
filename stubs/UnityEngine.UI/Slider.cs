// Stand-in for UnityEngine.UI.Slider (Unity UI): a value kept within its minimum..maximum (0..1 unless its data sets them).
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [SerializeField] float m_MinValue = 0f;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] float m_Value;

        /// <summary>
        /// No wholeNumbers rounding or onValueChanged call here, unlike Unity.
        /// </summary>
        public virtual float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue); } }
    }
}
