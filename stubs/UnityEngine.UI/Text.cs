// Stand-in for UnityEngine.UI.Text (Unity UI): keeps the string (null becomes ""); the font style is only set.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public FontStyle fontStyle = FontStyle.Normal;
    }
}
