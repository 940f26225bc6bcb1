// Stand-in for TextMesh Pro's TMPro.TMP_InputField (Unity is not on these machines): holds its settings;
// no keyboard reaches it.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        public OnValidateInput onValidateInput { get; set; }
        public int characterLimit { get; set; }
    }
}
