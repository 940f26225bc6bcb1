// Stand-in for Unity's UnityEngine.UI.Text (Unity is not on these machines): holds its text; nothing is laid out.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        protected string m_Text = string.Empty;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
    }
}
