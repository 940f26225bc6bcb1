// Stand-in for Unity's UnityEngine.GUIUtility and GUILayoutUtility (Unity is not on these machines): no controls
// exist, so layout rects are Unity's dummy rect and control ids are 0; state objects, hot and keyboard control and the
// copy buffer keep what is set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUIUtility
    {
        static readonly Dictionary<int, object> s_StateObjects = new Dictionary<int, object>();

        public static int hotControl { get; set; }
        public static int keyboardControl { get; set; }
        public static string systemCopyBuffer { get; set; } = "";
        public static bool hasModalWindow { get { return false; } }

        public static int GetControlID(FocusType focus) { return 0; }
        public static int GetControlID(int hint, FocusType focus) { return 0; }
        public static int GetControlID(GUIContent contents, FocusType focus) { return 0; }
        public static int GetControlID(FocusType focus, Rect position) { return 0; }
        public static int GetControlID(int hint, FocusType focus, Rect position) { return 0; }
        public static int GetControlID(GUIContent contents, FocusType focus, Rect position) { return 0; }

        public static object GetStateObject(Type t, int controlID)
        {
            object o;
            if (!s_StateObjects.TryGetValue(controlID, out o) || o == null || o.GetType() != t)
                s_StateObjects[controlID] = o = Activator.CreateInstance(t);
            return o;
        }
        public static object QueryStateObject(Type t, int controlID)
        {
            object o;
            return s_StateObjects.TryGetValue(controlID, out o) && o != null && o.GetType() == t ? o : null;
        }

        /// <summary>
        /// Returns normally here, unlike Unity, which throws ExitGUIException to leave the current
        /// GUI pass.
        /// </summary>
        public static void ExitGUI() { }
        public static Vector2 GUIToScreenPoint(Vector2 guiPoint) { return guiPoint; }
        public static Vector2 ScreenToGUIPoint(Vector2 screenPoint) { return screenPoint; }
        public static Rect ScreenToGUIRect(Rect screenRect) { return screenRect; }
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) { }
    }

    public static class GUILayoutUtility
    {
        static Rect Dummy { get { return new Rect(0f, 0f, 1f, 1f); } }

        public static Rect GetRect(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return Dummy; }
        public static Rect GetRect(float width, float height, params GUILayoutOption[] options) { return Dummy; }
        public static Rect GetRect(float width, float height, GUIStyle style, params GUILayoutOption[] options) { return Dummy; }
        public static Rect GetRect(float minWidth, float maxWidth, float minHeight, float maxHeight, params GUILayoutOption[] options) { return Dummy; }
        public static Rect GetRect(float minWidth, float maxWidth, float minHeight, float maxHeight, GUIStyle style, params GUILayoutOption[] options) { return Dummy; }
        public static Rect GetLastRect() { return Dummy; }
        public static Rect GetAspectRect(float aspect, params GUILayoutOption[] options) { return Dummy; }
        public static Rect GetAspectRect(float aspect, GUIStyle style, params GUILayoutOption[] options) { return Dummy; }
    }
}
