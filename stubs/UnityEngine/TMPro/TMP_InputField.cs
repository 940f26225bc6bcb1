// Stand-in for TextMesh Pro's TMPro.TMP_InputField (Unity is not on these machines): holds its settings; a key typed
// into it (ProcessEvent, the event's character) goes, as in TMP, through onValidateInput ('\0' drops it) and the
// character limit onto the end of its text component's text.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        public OnValidateInput onValidateInput { get; set; }
        public int characterLimit { get; set; }
        public TMP_Text textComponent { get; set; }

        public void ProcessEvent(Event e)
        {
            var text = textComponent.text;
            var c = onValidateInput != null ? onValidateInput(text, text.Length, e.character) : e.character;
            if (c != 0 && (characterLimit <= 0 || text.Length < characterLimit)) textComponent.text = text + c;
        }
    }
}
