// Stand-in for Unity's UnityEngine.TouchScreenKeyboard (Unity is not on these machines): the player has no on-screen
// keyboard (isSupported is false, nothing is shown).
namespace UnityEngine
{
    public enum TouchScreenKeyboardType { Default }

    public sealed class TouchScreenKeyboard
    {
        public static bool isSupported { get { return false; } }
        public static bool hideInput { get; set; }
        public static Rect area { get { return new Rect(); } }
        public static bool visible { get { return false; } }

        /// <summary>
        /// Ignores the text and every option and shows nothing, unlike Unity, which opens a
        /// keyboard holding the text on platforms that have one.
        /// </summary>
        public static TouchScreenKeyboard Open(string text) { return new TouchScreenKeyboard(); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) { return Open(text); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection) { return Open(text); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline) { return Open(text); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure) { return Open(text); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert) { return Open(text); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder) { return Open(text); }
    }
}
