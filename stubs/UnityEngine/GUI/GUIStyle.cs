// Stand-in for Unity's immediate-mode GUI data types GUIStyle, GUIContent, GUISkin, GUILayoutOption, FocusType and
// ScaleMode (Unity is not on these machines): plain holders; nothing is drawn.
namespace UnityEngine
{
    public class GUIStyle
    {
        static readonly GUIStyle s_None = new GUIStyle();
        public static GUIStyle none { get { return s_None; } }
    }

    public class GUIContent
    {
        public static GUIContent none = new GUIContent();
    }

    public sealed class GUISkin : ScriptableObject { }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public enum FocusType { Keyboard = 1, Passive = 2 }

    public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }
}
