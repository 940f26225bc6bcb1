using UnityEngine;

/// <summary>
/// Forwards to the engine's immediate-mode GUI.
/// </summary>
public class DiGUI : IGUI {
    public void Label(Rect position, string text) { GUI.Label(position, text); }
    public void Label(Rect position, Texture image) { GUI.Label(position, image); }
    public void Label(Rect position, GUIContent content) { GUI.Label(position, content); }
    public void Label(Rect position, string text, GUIStyle style) { GUI.Label(position, text, style); }
    public void Label(Rect position, Texture image, GUIStyle style) { GUI.Label(position, image, style); }
    public void Label(Rect position, GUIContent content, GUIStyle style) { GUI.Label(position, content, style); }
    public void DrawTexture(Rect position, Texture image) { GUI.DrawTexture(position, image); }
    public void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { GUI.DrawTexture(position, image, scaleMode); }
    public void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { GUI.DrawTexture(position, image, scaleMode, alphaBlend); }
    public void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { GUI.DrawTexture(position, image, scaleMode, alphaBlend, imageAspect); }
    public void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { GUI.DrawTextureWithTexCoords(position, image, texCoords); }
    public void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend) { GUI.DrawTextureWithTexCoords(position, image, texCoords, alphaBlend); }
    public void Box(Rect position, string text) { GUI.Box(position, text); }
    public void Box(Rect position, Texture image) { GUI.Box(position, image); }
    public void Box(Rect position, GUIContent content) { GUI.Box(position, content); }
    public void Box(Rect position, string text, GUIStyle style) { GUI.Box(position, text, style); }
    public void Box(Rect position, Texture image, GUIStyle style) { GUI.Box(position, image, style); }
    public void Box(Rect position, GUIContent content, GUIStyle style) { GUI.Box(position, content, style); }
    public bool Button(Rect position, string text) { return GUI.Button(position, text); }
    public bool Button(Rect position, Texture image) { return GUI.Button(position, image); }
    public bool Button(Rect position, GUIContent content) { return GUI.Button(position, content); }
    public bool Button(Rect position, string text, GUIStyle style) { return GUI.Button(position, text, style); }
    public bool Button(Rect position, Texture image, GUIStyle style) { return GUI.Button(position, image, style); }
    public bool Button(Rect position, GUIContent content, GUIStyle style) { return GUI.Button(position, content, style); }
    public bool RepeatButton(Rect position, string text) { return GUI.RepeatButton(position, text); }
    public bool RepeatButton(Rect position, Texture image) { return GUI.RepeatButton(position, image); }
    public bool RepeatButton(Rect position, GUIContent content) { return GUI.RepeatButton(position, content); }
    public bool RepeatButton(Rect position, string text, GUIStyle style) { return GUI.RepeatButton(position, text, style); }
    public bool RepeatButton(Rect position, Texture image, GUIStyle style) { return GUI.RepeatButton(position, image, style); }
    public bool RepeatButton(Rect position, GUIContent content, GUIStyle style) { return GUI.RepeatButton(position, content, style); }
    public string TextField(Rect position, string text) { return GUI.TextField(position, text); }
    public string TextField(Rect position, string text, int maxLength) { return GUI.TextField(position, text, maxLength); }
    public string TextField(Rect position, string text, GUIStyle style) { return GUI.TextField(position, text, style); }
    public string TextField(Rect position, string text, int maxLength, GUIStyle style) { return GUI.TextField(position, text, maxLength, style); }
    public string PasswordField(Rect position, string password, char maskChar) { return GUI.PasswordField(position, password, maskChar); }
    public string PasswordField(Rect position, string password, char maskChar, int maxLength) { return GUI.PasswordField(position, password, maskChar, maxLength); }
    public string PasswordField(Rect position, string password, char maskChar, GUIStyle style) { return GUI.PasswordField(position, password, maskChar, style); }
    public string PasswordField(Rect position, string password, char maskChar, int maxLength, GUIStyle style) { return GUI.PasswordField(position, password, maskChar, maxLength, style); }
    public string TextArea(Rect position, string text) { return GUI.TextArea(position, text); }
    public string TextArea(Rect position, string text, int maxLength) { return GUI.TextArea(position, text, maxLength); }
    public string TextArea(Rect position, string text, GUIStyle style) { return GUI.TextArea(position, text, style); }
    public string TextArea(Rect position, string text, int maxLength, GUIStyle style) { return GUI.TextArea(position, text, maxLength, style); }
    public bool Toggle(Rect position, bool value, string text) { return GUI.Toggle(position, value, text); }
    public bool Toggle(Rect position, bool value, Texture image) { return GUI.Toggle(position, value, image); }
    public bool Toggle(Rect position, bool value, GUIContent content) { return GUI.Toggle(position, value, content); }
    public bool Toggle(Rect position, bool value, string text, GUIStyle style) { return GUI.Toggle(position, value, text, style); }
    public bool Toggle(Rect position, bool value, Texture image, GUIStyle style) { return GUI.Toggle(position, value, image, style); }
    public bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style) { return GUI.Toggle(position, value, content, style); }
    public bool Toggle(Rect position, int id, bool value, GUIContent content, GUIStyle style) { return GUI.Toggle(position, id, value, content, style); }
    public int Toolbar(Rect position, int selected, string[] texts) { return GUI.Toolbar(position, selected, texts); }
    public int Toolbar(Rect position, int selected, Texture[] images) { return GUI.Toolbar(position, selected, images); }
    public int Toolbar(Rect position, int selected, GUIContent[] content) { return GUI.Toolbar(position, selected, content); }
    public int Toolbar(Rect position, int selected, string[] texts, GUIStyle style) { return GUI.Toolbar(position, selected, texts, style); }
    public int Toolbar(Rect position, int selected, Texture[] images, GUIStyle style) { return GUI.Toolbar(position, selected, images, style); }
    public int Toolbar(Rect position, int selected, GUIContent[] contents, GUIStyle style) { return GUI.Toolbar(position, selected, contents, style); }
    public int SelectionGrid(Rect position, int selected, string[] texts, int xCount) { return GUI.SelectionGrid(position, selected, texts, xCount); }
    public int SelectionGrid(Rect position, int selected, Texture[] images, int xCount) { return GUI.SelectionGrid(position, selected, images, xCount); }
    public int SelectionGrid(Rect position, int selected, GUIContent[] content, int xCount) { return GUI.SelectionGrid(position, selected, content, xCount); }
    public int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style) { return GUI.SelectionGrid(position, selected, texts, xCount, style); }
    public int SelectionGrid(Rect position, int selected, Texture[] images, int xCount, GUIStyle style) { return GUI.SelectionGrid(position, selected, images, xCount, style); }
    public int SelectionGrid(Rect position, int selected, GUIContent[] contents, int xCount, GUIStyle style) { return GUI.SelectionGrid(position, selected, contents, xCount, style); }
    public float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return GUI.HorizontalSlider(position, value, leftValue, rightValue); }
    public float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb) { return GUI.HorizontalSlider(position, value, leftValue, rightValue, slider, thumb); }
    public float VerticalSlider(Rect position, float value, float topValue, float bottomValue) { return GUI.VerticalSlider(position, value, topValue, bottomValue); }
    public float VerticalSlider(Rect position, float value, float topValue, float bottomValue, GUIStyle slider, GUIStyle thumb) { return GUI.VerticalSlider(position, value, topValue, bottomValue, slider, thumb); }
    public float Slider(Rect position, float value, float size, float start, float end, GUIStyle slider, GUIStyle thumb, bool horiz, int id) { return GUI.Slider(position, value, size, start, end, slider, thumb, horiz, id); }
    public float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue) { return GUI.HorizontalScrollbar(position, value, size, leftValue, rightValue); }
    public float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue, GUIStyle style) { return GUI.HorizontalScrollbar(position, value, size, leftValue, rightValue, style); }
    public float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue) { return GUI.VerticalScrollbar(position, value, size, topValue, bottomValue); }
    public float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue, GUIStyle style) { return GUI.VerticalScrollbar(position, value, size, topValue, bottomValue, style); }
    public void BeginClip(Rect position, Vector2 scrollOffset, Vector2 renderOffset, bool resetOffset) { GUI.BeginClip(position, scrollOffset, renderOffset, resetOffset); }
    public void BeginGroup(Rect position) { GUI.BeginGroup(position); }
    public void BeginGroup(Rect position, string text) { GUI.BeginGroup(position, text); }
    public void BeginGroup(Rect position, Texture image) { GUI.BeginGroup(position, image); }
    public void BeginGroup(Rect position, GUIContent content) { GUI.BeginGroup(position, content); }
    public void BeginGroup(Rect position, GUIStyle style) { GUI.BeginGroup(position, style); }
    public void BeginGroup(Rect position, string text, GUIStyle style) { GUI.BeginGroup(position, text, style); }
    public void BeginGroup(Rect position, Texture image, GUIStyle style) { GUI.BeginGroup(position, image, style); }
    public void BeginGroup(Rect position, GUIContent content, GUIStyle style) { GUI.BeginGroup(position, content, style); }
    public void EndGroup() { GUI.EndGroup(); }
    public void BeginClip(Rect position) { GUI.BeginClip(position); }
    public void EndClip() { GUI.EndClip(); }
    public Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return GUI.BeginScrollView(position, scrollPosition, viewRect); }
    public Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) { return GUI.BeginScrollView(position, scrollPosition, viewRect, alwaysShowHorizontal, alwaysShowVertical); }
    public Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar) { return GUI.BeginScrollView(position, scrollPosition, viewRect, horizontalScrollbar, verticalScrollbar); }
    public Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar) { return GUI.BeginScrollView(position, scrollPosition, viewRect, alwaysShowHorizontal, alwaysShowVertical, horizontalScrollbar, verticalScrollbar); }
    public void EndScrollView() { GUI.EndScrollView(); }
    public void EndScrollView(bool handleScrollWheel) { GUI.EndScrollView(handleScrollWheel); }
    public void ScrollTo(Rect position) { GUI.ScrollTo(position); }
    public bool ScrollTowards(Rect position, float maxDelta) { return GUI.ScrollTowards(position, maxDelta); }
    public Rect Window(int id, Rect clientRect, GUI.WindowFunction func, string text) { return GUI.Window(id, clientRect, func, text); }
    public Rect Window(int id, Rect clientRect, GUI.WindowFunction func, Texture image) { return GUI.Window(id, clientRect, func, image); }
    public Rect Window(int id, Rect clientRect, GUI.WindowFunction func, GUIContent content) { return GUI.Window(id, clientRect, func, content); }
    public Rect Window(int id, Rect clientRect, GUI.WindowFunction func, string text, GUIStyle style) { return GUI.Window(id, clientRect, func, text, style); }
    public Rect Window(int id, Rect clientRect, GUI.WindowFunction func, Texture image, GUIStyle style) { return GUI.Window(id, clientRect, func, image, style); }
    public Rect Window(int id, Rect clientRect, GUI.WindowFunction func, GUIContent title, GUIStyle style) { return GUI.Window(id, clientRect, func, title, style); }
    public Rect ModalWindow(int id, Rect clientRect, GUI.WindowFunction func, string text) { return GUI.ModalWindow(id, clientRect, func, text); }
    public Rect ModalWindow(int id, Rect clientRect, GUI.WindowFunction func, Texture image) { return GUI.ModalWindow(id, clientRect, func, image); }
    public Rect ModalWindow(int id, Rect clientRect, GUI.WindowFunction func, GUIContent content) { return GUI.ModalWindow(id, clientRect, func, content); }
    public Rect ModalWindow(int id, Rect clientRect, GUI.WindowFunction func, string text, GUIStyle style) { return GUI.ModalWindow(id, clientRect, func, text, style); }
    public Rect ModalWindow(int id, Rect clientRect, GUI.WindowFunction func, Texture image, GUIStyle style) { return GUI.ModalWindow(id, clientRect, func, image, style); }
    public Rect ModalWindow(int id, Rect clientRect, GUI.WindowFunction func, GUIContent content, GUIStyle style) { return GUI.ModalWindow(id, clientRect, func, content, style); }
    public void DragWindow() { GUI.DragWindow(); }
    public void SetNextControlName(string name) { GUI.SetNextControlName(name); }
    public string GetNameOfFocusedControl() { return GUI.GetNameOfFocusedControl(); }
    public void FocusControl(string name) { GUI.FocusControl(name); }
    public void DragWindow(Rect position) { GUI.DragWindow(position); }
    public void BringWindowToFront(int windowID) { GUI.BringWindowToFront(windowID); }
    public void BringWindowToBack(int windowID) { GUI.BringWindowToBack(windowID); }
    public void FocusWindow(int windowID) { GUI.FocusWindow(windowID); }
    public void UnfocusWindow() { GUI.UnfocusWindow(); }
    public GUISkin skin { get { return GUI.skin; } set { GUI.skin = value; } }
    public Matrix4x4 matrix { get { return GUI.matrix; } set { GUI.matrix = value; } }
    public string tooltip { get { return GUI.tooltip; } set { GUI.tooltip = value; } }
    public Color color { get { return GUI.color; } set { GUI.color = value; } }
    public Color backgroundColor { get { return GUI.backgroundColor; } set { GUI.backgroundColor = value; } }
    public Color contentColor { get { return GUI.contentColor; } set { GUI.contentColor = value; } }
    public bool changed { get { return GUI.changed; } set { GUI.changed = value; } }
    public bool enabled { get { return GUI.enabled; } set { GUI.enabled = value; } }
    public int depth { get { return GUI.depth; } set { GUI.depth = value; } }
}
