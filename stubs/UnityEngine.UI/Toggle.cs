// Stand-in for UnityEngine.UI.Toggle (Unity UI): keeps isOn.
namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        [SerializeField] bool m_IsOn;

        /// <summary>
        /// No onValueChanged or toggle-group update here, unlike Unity's Toggle.
        /// </summary>
        public bool isOn { get { return m_IsOn; } set { m_IsOn = value; } }
    }
}
