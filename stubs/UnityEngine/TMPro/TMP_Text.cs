// Stand-in for TextMesh Pro's TMPro.TMP_Text, TextMeshProUGUI and TMP_FontAsset (Unity is not on these machines):
// the text components hold what is set; nothing is laid out or drawn, so measured sizes are 0.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        protected string m_text = string.Empty;

        public virtual string text { get { return m_text; } set { m_text = value ?? string.Empty; } }
        public TMP_FontAsset font { get; set; }
        public float fontSize { get; set; } = 36f;
        public float preferredWidth { get { return 0f; } }

        public void SetText(string text) { this.text = text; }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_FontAsset : ScriptableObject
    {
    }
}
