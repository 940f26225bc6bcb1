// Stand-in for Unity's UnityEngine.GUI (Unity is not on these machines): nothing is drawn and no input reaches it,
// so buttons are never pressed, fields and sliders give back the value passed in, and the GUI state keeps what is set.
namespace UnityEngine
{
    /// <summary>
    /// Keeps the GUI state properties as plain values and draws nothing. skin is created on first
    /// read as a blank GUISkin through ScriptableObject.CreateInstance, rather than being Unity's
    /// built-in default skin.
    /// </summary>
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        static GUISkin s_Skin;
        public static GUISkin skin { get { return s_Skin ?? (s_Skin = ScriptableObject.CreateInstance<GUISkin>()); } set { s_Skin = value; } }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static string tooltip { get; set; } = "";
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool changed { get; set; }
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }

        public static void Label(Rect position, string text, GUIStyle style = null) { }
        public static void Label(Rect position, Texture image, GUIStyle style = null) { }
        public static void Label(Rect position, GUIContent content, GUIStyle style = null) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode = ScaleMode.StretchToFill, bool alphaBlend = true, float imageAspect = 0f) { }
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend = true) { }
        public static void Box(Rect position, string text, GUIStyle style = null) { }
        public static void Box(Rect position, Texture image, GUIStyle style = null) { }
        public static void Box(Rect position, GUIContent content, GUIStyle style = null) { }
        public static bool Button(Rect position, string text, GUIStyle style = null) { return false; }
        public static bool Button(Rect position, Texture image, GUIStyle style = null) { return false; }
        public static bool Button(Rect position, GUIContent content, GUIStyle style = null) { return false; }
        public static bool RepeatButton(Rect position, string text, GUIStyle style = null) { return false; }
        public static bool RepeatButton(Rect position, Texture image, GUIStyle style = null) { return false; }
        public static bool RepeatButton(Rect position, GUIContent content, GUIStyle style = null) { return false; }
        public static string TextField(Rect position, string text, GUIStyle style = null) { return text; }
        public static string TextField(Rect position, string text, int maxLength, GUIStyle style = null) { return text; }
        public static string PasswordField(Rect position, string password, char maskChar, GUIStyle style = null) { return password; }
        public static string PasswordField(Rect position, string password, char maskChar, int maxLength, GUIStyle style = null) { return password; }
        public static string TextArea(Rect position, string text, GUIStyle style = null) { return text; }
        public static string TextArea(Rect position, string text, int maxLength, GUIStyle style = null) { return text; }
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style = null) { return value; }
        public static bool Toggle(Rect position, bool value, Texture image, GUIStyle style = null) { return value; }
        public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style = null) { return value; }
        public static bool Toggle(Rect position, int id, bool value, GUIContent content, GUIStyle style) { return value; }
        public static int Toolbar(Rect position, int selected, string[] texts, GUIStyle style = null) { return selected; }
        public static int Toolbar(Rect position, int selected, Texture[] images, GUIStyle style = null) { return selected; }
        public static int Toolbar(Rect position, int selected, GUIContent[] contents, GUIStyle style = null) { return selected; }
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style = null) { return selected; }
        public static int SelectionGrid(Rect position, int selected, Texture[] images, int xCount, GUIStyle style = null) { return selected; }
        public static int SelectionGrid(Rect position, int selected, GUIContent[] contents, int xCount, GUIStyle style = null) { return selected; }
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider = null, GUIStyle thumb = null) { return value; }
        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue, GUIStyle slider = null, GUIStyle thumb = null) { return value; }
        public static float Slider(Rect position, float value, float size, float start, float end, GUIStyle slider, GUIStyle thumb, bool horiz, int id) { return value; }
        public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue, GUIStyle style = null) { return value; }
        public static float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue, GUIStyle style = null) { return value; }
        public static void BeginClip(Rect position, Vector2 scrollOffset, Vector2 renderOffset, bool resetOffset) { }
        public static void BeginClip(Rect position) { }
        public static void EndClip() { }
        public static void BeginGroup(Rect position, GUIStyle style = null) { }
        public static void BeginGroup(Rect position, string text, GUIStyle style = null) { }
        public static void BeginGroup(Rect position, Texture image, GUIStyle style = null) { }
        public static void BeginGroup(Rect position, GUIContent content, GUIStyle style = null) { }
        /// <summary>
        /// Begin and End calls are neither counted nor paired here, so an unbalanced Group, Clip or
        /// ScrollView sequence passes silently, where Unity reports a GUI clip error.
        /// </summary>
        public static void EndGroup() { }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal = false, bool alwaysShowVertical = false, GUIStyle horizontalScrollbar = null, GUIStyle verticalScrollbar = null) { return scrollPosition; }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar) { return scrollPosition; }
        public static void EndScrollView(bool handleScrollWheel = true) { }
        public static void ScrollTo(Rect position) { }
        public static bool ScrollTowards(Rect position, float maxDelta) { return false; }
        /// <summary>
        /// The window function is never called, so the code that fills a window never runs, unlike
        /// Unity, which calls it to lay out the window's contents; the rectangle comes back
        /// unchanged.
        /// </summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style = null) { return clientRect; }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, Texture image, GUIStyle style = null) { return clientRect; }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content, GUIStyle style = null) { return clientRect; }
        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style = null) { return clientRect; }
        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, Texture image, GUIStyle style = null) { return clientRect; }
        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, GUIContent content, GUIStyle style = null) { return clientRect; }
        public static void DragWindow() { }
        public static void DragWindow(Rect position) { }
        public static void BringWindowToFront(int windowID) { }
        public static void BringWindowToBack(int windowID) { }
        public static void FocusWindow(int windowID) { }
        public static void UnfocusWindow() { }

        public static void SetNextControlName(string name) { }
        /// <summary>
        /// Always gives an empty name, since SetNextControlName and FocusControl record nothing,
        /// whereas Unity returns the name of the control that has focus.
        /// </summary>
        public static string GetNameOfFocusedControl() { return ""; }
        public static void FocusControl(string name) { }
    }
}
