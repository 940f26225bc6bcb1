/*
 * Each method here passes its arguments unchanged to the engine's static GUILayout method of the
 * same name and returns that method's result, so code that holds an IGUILayout reaches automatic
 * layout through an instance. Calls belong inside the engine's GUI pass, where layout elements are
 * placed one after another in the current horizontal or vertical group. The engine methods take
 * layout options as a params list; these wrappers take a plain GUILayoutOption array, so callers
 * build it themselves, often from Width, Height and the other option methods at the end of this
 * class.
 */
using UnityEngine;

/// <summary>
/// Forwards to the engine's automatic-layout GUI.
/// </summary>
public class DiGUILayout : IGUILayout {
    /// <summary>
    /// Label draws the image, text or content and takes no input. Overloads without a style use the
    /// engine's default label style; the GUIStyle overloads replace it for this one call.
    /// </summary>
    public void Label(Texture image, GUILayoutOption[] options) { GUILayout.Label(image, options); }
    public void Label(string text, GUILayoutOption[] options) { GUILayout.Label(text, options); }
    public void Label(GUIContent content, GUILayoutOption[] options) { GUILayout.Label(content, options); }
    public void Label(Texture image, GUIStyle style, GUILayoutOption[] options) { GUILayout.Label(image, style, options); }
    public void Label(string text, GUIStyle style, GUILayoutOption[] options) { GUILayout.Label(text, style, options); }
    public void Label(GUIContent content, GUIStyle style, GUILayoutOption[] options) { GUILayout.Label(content, style, options); }
    /// <summary>
    /// Box draws the same kinds of content as Label, but framed in the engine's box style unless a
    /// style is given. It returns nothing and reacts to no input.
    /// </summary>
    public void Box(Texture image, GUILayoutOption[] options) { GUILayout.Box(image, options); }
    public void Box(string text, GUILayoutOption[] options) { GUILayout.Box(text, options); }
    public void Box(GUIContent content, GUILayoutOption[] options) { GUILayout.Box(content, options); }
    public void Box(Texture image, GUIStyle style, GUILayoutOption[] options) { GUILayout.Box(image, style, options); }
    public void Box(string text, GUIStyle style, GUILayoutOption[] options) { GUILayout.Box(text, style, options); }
    public void Box(GUIContent content, GUIStyle style, GUILayoutOption[] options) { GUILayout.Box(content, style, options); }
    /// <summary>
    /// Button returns true only for the event in which the user releases a click on it, so the
    /// caller acts on the return value at once rather than storing it.
    /// </summary>
    public bool Button(Texture image, GUILayoutOption[] options) { return GUILayout.Button(image, options); }
    public bool Button(string text, GUILayoutOption[] options) { return GUILayout.Button(text, options); }
    public bool Button(GUIContent content, GUILayoutOption[] options) { return GUILayout.Button(content, options); }
    public bool Button(Texture image, GUIStyle style, GUILayoutOption[] options) { return GUILayout.Button(image, style, options); }
    public bool Button(string text, GUIStyle style, GUILayoutOption[] options) { return GUILayout.Button(text, style, options); }
    public bool Button(GUIContent content, GUIStyle style, GUILayoutOption[] options) { return GUILayout.Button(content, style, options); }
    /// <summary>
    /// RepeatButton returns true for every frame the user holds it down, not just once per click,
    /// which suits actions such as continuous scrolling or stepping a value.
    /// </summary>
    public bool RepeatButton(Texture image, GUILayoutOption[] options) { return GUILayout.RepeatButton(image, options); }
    public bool RepeatButton(string text, GUILayoutOption[] options) { return GUILayout.RepeatButton(text, options); }
    public bool RepeatButton(GUIContent content, GUILayoutOption[] options) { return GUILayout.RepeatButton(content, options); }
    public bool RepeatButton(Texture image, GUIStyle style, GUILayoutOption[] options) { return GUILayout.RepeatButton(image, style, options); }
    public bool RepeatButton(string text, GUIStyle style, GUILayoutOption[] options) { return GUILayout.RepeatButton(text, style, options); }
    public bool RepeatButton(GUIContent content, GUIStyle style, GUILayoutOption[] options) { return GUILayout.RepeatButton(content, style, options); }
    /// <summary>
    /// TextField returns the edited string and does not change the caller's variable. The caller
    /// must store the result and pass it back on the next GUI pass, or typed characters are lost.
    /// </summary>
    public string TextField(string text, GUILayoutOption[] options) { return GUILayout.TextField(text, options); }
    /// <summary>
    /// With maxLength set, the returned string is held to that many characters; for example,
    /// maxLength 8 stops input after the eighth character.
    /// </summary>
    public string TextField(string text, int maxLength, GUILayoutOption[] options) { return GUILayout.TextField(text, maxLength, options); }
    public string TextField(string text, GUIStyle style, GUILayoutOption[] options) { return GUILayout.TextField(text, style, options); }
    public string TextField(string text, int maxLength, GUIStyle style, GUILayoutOption[] options) { return GUILayout.TextField(text, maxLength, style, options); }
    /// <summary>
    /// PasswordField works like TextField, but draws each character as maskChar; the returned
    /// string still holds the real typed text, which the caller must store and pass back.
    /// </summary>
    public string PasswordField(string password, char maskChar, GUILayoutOption[] options) { return GUILayout.PasswordField(password, maskChar, options); }
    public string PasswordField(string password, char maskChar, int maxLength, GUILayoutOption[] options) { return GUILayout.PasswordField(password, maskChar, maxLength, options); }
    public string PasswordField(string password, char maskChar, GUIStyle style, GUILayoutOption[] options) { return GUILayout.PasswordField(password, maskChar, style, options); }
    public string PasswordField(string password, char maskChar, int maxLength, GUIStyle style, GUILayoutOption[] options) { return GUILayout.PasswordField(password, maskChar, maxLength, style, options); }
    /// <summary>
    /// TextArea is the multi-line form of TextField, with the same rule that the caller keeps the
    /// returned string and passes it in again.
    /// </summary>
    public string TextArea(string text, GUILayoutOption[] options) { return GUILayout.TextArea(text, options); }
    public string TextArea(string text, int maxLength, GUILayoutOption[] options) { return GUILayout.TextArea(text, maxLength, options); }
    public string TextArea(string text, GUIStyle style, GUILayoutOption[] options) { return GUILayout.TextArea(text, style, options); }
    public string TextArea(string text, int maxLength, GUIStyle style, GUILayoutOption[] options) { return GUILayout.TextArea(text, maxLength, style, options); }
    /// <summary>
    /// Toggle returns the new on or off state; passing the stored value in and saving the result
    /// back is what makes a click flip it.
    /// </summary>
    public bool Toggle(bool value, Texture image, GUILayoutOption[] options) { return GUILayout.Toggle(value, image, options); }
    public bool Toggle(bool value, string text, GUILayoutOption[] options) { return GUILayout.Toggle(value, text, options); }
    public bool Toggle(bool value, GUIContent content, GUILayoutOption[] options) { return GUILayout.Toggle(value, content, options); }
    public bool Toggle(bool value, Texture image, GUIStyle style, GUILayoutOption[] options) { return GUILayout.Toggle(value, image, style, options); }
    public bool Toggle(bool value, string text, GUIStyle style, GUILayoutOption[] options) { return GUILayout.Toggle(value, text, style, options); }
    public bool Toggle(bool value, GUIContent content, GUIStyle style, GUILayoutOption[] options) { return GUILayout.Toggle(value, content, style, options); }
    /// <summary>
    /// Toolbar draws one button per entry in a single row and returns the index of the selected
    /// one. For example, with texts A, B, C and selected 0, a click on C returns 2, and the caller
    /// stores 2 as the next selected value.
    /// </summary>
    public int Toolbar(int selected, string[] texts, GUILayoutOption[] options) { return GUILayout.Toolbar(selected, texts, options); }
    public int Toolbar(int selected, Texture[] images, GUILayoutOption[] options) { return GUILayout.Toolbar(selected, images, options); }
    public int Toolbar(int selected, GUIContent[] content, GUILayoutOption[] options) { return GUILayout.Toolbar(selected, content, options); }
    public int Toolbar(int selected, string[] texts, GUIStyle style, GUILayoutOption[] options) { return GUILayout.Toolbar(selected, texts, style, options); }
    public int Toolbar(int selected, Texture[] images, GUIStyle style, GUILayoutOption[] options) { return GUILayout.Toolbar(selected, images, style, options); }
    public int Toolbar(int selected, GUIContent[] contents, GUIStyle style, GUILayoutOption[] options) { return GUILayout.Toolbar(selected, contents, style, options); }
    /// <summary>
    /// SelectionGrid arranges its entries in rows of xCount buttons and returns the selected index.
    /// For example, five entries with xCount 2 give three rows, the last holding one button;
    /// indices still run 0 to 4 in reading order.
    /// </summary>
    public int SelectionGrid(int selected, string[] texts, int xCount, GUILayoutOption[] options) { return GUILayout.SelectionGrid(selected, texts, xCount, options); }
    public int SelectionGrid(int selected, Texture[] images, int xCount, GUILayoutOption[] options) { return GUILayout.SelectionGrid(selected, images, xCount, options); }
    public int SelectionGrid(int selected, GUIContent[] content, int xCount, GUILayoutOption[] options) { return GUILayout.SelectionGrid(selected, content, xCount, options); }
    public int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, GUILayoutOption[] options) { return GUILayout.SelectionGrid(selected, texts, xCount, style, options); }
    public int SelectionGrid(int selected, Texture[] images, int xCount, GUIStyle style, GUILayoutOption[] options) { return GUILayout.SelectionGrid(selected, images, xCount, style, options); }
    public int SelectionGrid(int selected, GUIContent[] contents, int xCount, GUIStyle style, GUILayoutOption[] options) { return GUILayout.SelectionGrid(selected, contents, xCount, style, options); }
    /// <summary>
    /// The slider returns the value the user drags to, between leftValue and rightValue; the caller
    /// keeps it and passes it back as value. The style overload takes separate styles for the track
    /// and the thumb.
    /// </summary>
    public float HorizontalSlider(float value, float leftValue, float rightValue, GUILayoutOption[] options) { return GUILayout.HorizontalSlider(value, leftValue, rightValue, options); }
    public float HorizontalSlider(float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb, GUILayoutOption[] options) { return GUILayout.HorizontalSlider(value, leftValue, rightValue, slider, thumb, options); }
    /// <summary>
    /// VerticalSlider follows the same rules as HorizontalSlider, laid out top to bottom.
    /// </summary>
    public float VerticalSlider(float value, float leftValue, float rightValue, GUILayoutOption[] options) { return GUILayout.VerticalSlider(value, leftValue, rightValue, options); }
    public float VerticalSlider(float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb, GUILayoutOption[] options) { return GUILayout.VerticalSlider(value, leftValue, rightValue, slider, thumb, options); }
    /// <summary>
    /// A scrollbar differs from a slider in its size argument, which sets how much of the range the
    /// thumb spans; the returned position is stored and passed back like a slider value.
    /// </summary>
    public float HorizontalScrollbar(float value, float size, float leftValue, float rightValue, GUILayoutOption[] options) { return GUILayout.HorizontalScrollbar(value, size, leftValue, rightValue, options); }
    public float HorizontalScrollbar(float value, float size, float leftValue, float rightValue, GUIStyle style, GUILayoutOption[] options) { return GUILayout.HorizontalScrollbar(value, size, leftValue, rightValue, style, options); }
    /// <summary>
    /// The vertical scrollbar takes topValue and bottomValue for the two ends of its range, in
    /// place of leftValue and rightValue.
    /// </summary>
    public float VerticalScrollbar(float value, float size, float topValue, float bottomValue, GUILayoutOption[] options) { return GUILayout.VerticalScrollbar(value, size, topValue, bottomValue, options); }
    public float VerticalScrollbar(float value, float size, float topValue, float bottomValue, GUIStyle style, GUILayoutOption[] options) { return GUILayout.VerticalScrollbar(value, size, topValue, bottomValue, style, options); }
    /// <summary>
    /// Space inserts a fixed gap of the given pixels along the direction of the current group.
    /// </summary>
    public void Space(float pixels) { GUILayout.Space(pixels); }
    /// <summary>
    /// FlexibleSpace takes up whatever room is left in the group, pushing the elements after it to
    /// the far end.
    /// </summary>
    public void FlexibleSpace() { GUILayout.FlexibleSpace(); }
    /// <summary>
    /// Each BeginHorizontal must be matched by EndHorizontal in the same GUI pass; elements between
    /// them sit side by side. The text, image and content overloads draw that content as the
    /// group's background in the given style.
    /// </summary>
    public void BeginHorizontal(GUILayoutOption[] options) { GUILayout.BeginHorizontal(options); }
    public void BeginHorizontal(GUIStyle style, GUILayoutOption[] options) { GUILayout.BeginHorizontal(style, options); }
    public void BeginHorizontal(string text, GUIStyle style, GUILayoutOption[] options) { GUILayout.BeginHorizontal(text, style, options); }
    public void BeginHorizontal(Texture image, GUIStyle style, GUILayoutOption[] options) { GUILayout.BeginHorizontal(image, style, options); }
    public void BeginHorizontal(GUIContent content, GUIStyle style, GUILayoutOption[] options) { GUILayout.BeginHorizontal(content, style, options); }
    /// <summary>
    /// Closes the most recent horizontal group; calling it without a matching BeginHorizontal
    /// breaks the layout.
    /// </summary>
    public void EndHorizontal() { GUILayout.EndHorizontal(); }
    /// <summary>
    /// BeginVertical stacks the elements that follow from top to bottom and must be closed by
    /// EndVertical in the same pass.
    /// </summary>
    public void BeginVertical(GUILayoutOption[] options) { GUILayout.BeginVertical(options); }
    public void BeginVertical(GUIStyle style, GUILayoutOption[] options) { GUILayout.BeginVertical(style, options); }
    public void BeginVertical(string text, GUIStyle style, GUILayoutOption[] options) { GUILayout.BeginVertical(text, style, options); }
    public void BeginVertical(Texture image, GUIStyle style, GUILayoutOption[] options) { GUILayout.BeginVertical(image, style, options); }
    public void BeginVertical(GUIContent content, GUIStyle style, GUILayoutOption[] options) { GUILayout.BeginVertical(content, style, options); }
    public void EndVertical() { GUILayout.EndVertical(); }
    /// <summary>
    /// BeginArea starts a layout region at the fixed screenRect, and elements inside are laid out
    /// within it. Every BeginArea needs a matching EndArea.
    /// </summary>
    public void BeginArea(Rect screenRect) { GUILayout.BeginArea(screenRect); }
    public void BeginArea(Rect screenRect, string text) { GUILayout.BeginArea(screenRect, text); }
    public void BeginArea(Rect screenRect, Texture image) { GUILayout.BeginArea(screenRect, image); }
    public void BeginArea(Rect screenRect, GUIContent content) { GUILayout.BeginArea(screenRect, content); }
    public void BeginArea(Rect screenRect, GUIStyle style) { GUILayout.BeginArea(screenRect, style); }
    public void BeginArea(Rect screenRect, string text, GUIStyle style) { GUILayout.BeginArea(screenRect, text, style); }
    public void BeginArea(Rect screenRect, Texture image, GUIStyle style) { GUILayout.BeginArea(screenRect, image, style); }
    public void BeginArea(Rect screenRect, GUIContent content, GUIStyle style) { GUILayout.BeginArea(screenRect, content, style); }
    /// <summary>
    /// Closes the area opened by the last BeginArea.
    /// </summary>
    public void EndArea() { GUILayout.EndArea(); }
    /// <summary>
    /// BeginScrollView returns the new scroll position; the caller must store it and pass it back
    /// on the next pass, or the view snaps back. The alwaysShow flags keep a scrollbar visible even
    /// when the content fits, and EndScrollView must close the view.
    /// </summary>
    public Vector2 BeginScrollView(Vector2 scrollPosition, GUILayoutOption[] options) { return GUILayout.BeginScrollView(scrollPosition, options); }
    public Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, GUILayoutOption[] options) { return GUILayout.BeginScrollView(scrollPosition, alwaysShowHorizontal, alwaysShowVertical, options); }
    public Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, GUILayoutOption[] options) { return GUILayout.BeginScrollView(scrollPosition, horizontalScrollbar, verticalScrollbar, options); }
    /// <summary>
    /// This overload alone among the scroll views takes no layout options and forwards only the
    /// position and one style.
    /// </summary>
    public Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style) { return GUILayout.BeginScrollView(scrollPosition, style); }
    public Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, GUILayoutOption[] options) { return GUILayout.BeginScrollView(scrollPosition, style, options); }
    public Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, GUILayoutOption[] options) { return GUILayout.BeginScrollView(scrollPosition, alwaysShowHorizontal, alwaysShowVertical, horizontalScrollbar, verticalScrollbar, options); }
    public Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, GUIStyle background, GUILayoutOption[] options) { return GUILayout.BeginScrollView(scrollPosition, alwaysShowHorizontal, alwaysShowVertical, horizontalScrollbar, verticalScrollbar, background, options); }
    /// <summary>
    /// Closes the scroll view opened by the last BeginScrollView.
    /// </summary>
    public void EndScrollView() { GUILayout.EndScrollView(); }
    /// <summary>
    /// Window calls func to draw the window's contents and passes it the window's id. It returns
    /// the window's rect, sized by layout to fit those contents. The caller stores the rect and
    /// passes it in again as screenRect on the next pass, and each window needs its own id.
    /// </summary>
    public Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, GUILayoutOption[] options) { return GUILayout.Window(id, screenRect, func, text, options); }
    public Rect Window(int id, Rect screenRect, GUI.WindowFunction func, Texture image, GUILayoutOption[] options) { return GUILayout.Window(id, screenRect, func, image, options); }
    public Rect Window(int id, Rect screenRect, GUI.WindowFunction func, GUIContent content, GUILayoutOption[] options) { return GUILayout.Window(id, screenRect, func, content, options); }
    public Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, GUIStyle style, GUILayoutOption[] options) { return GUILayout.Window(id, screenRect, func, text, style, options); }
    public Rect Window(int id, Rect screenRect, GUI.WindowFunction func, Texture image, GUIStyle style, GUILayoutOption[] options) { return GUILayout.Window(id, screenRect, func, image, style, options); }
    public Rect Window(int id, Rect screenRect, GUI.WindowFunction func, GUIContent content, GUIStyle style, GUILayoutOption[] options) { return GUILayout.Window(id, screenRect, func, content, style, options); }
    /// <summary>
    /// The option methods build single GUILayoutOption values for the arrays above. For example,
    /// Width(200) fixes an element at 200 pixels wide, while MinWidth and MaxWidth only bound the
    /// width that layout chooses.
    /// </summary>
    public GUILayoutOption Width(float width) { return GUILayout.Width(width); }
    public GUILayoutOption MinWidth(float minWidth) { return GUILayout.MinWidth(minWidth); }
    public GUILayoutOption MaxWidth(float maxWidth) { return GUILayout.MaxWidth(maxWidth); }
    public GUILayoutOption Height(float height) { return GUILayout.Height(height); }
    public GUILayoutOption MinHeight(float minHeight) { return GUILayout.MinHeight(minHeight); }
    public GUILayoutOption MaxHeight(float maxHeight) { return GUILayout.MaxHeight(maxHeight); }
    /// <summary>
    /// ExpandWidth(true) lets an element grow to fill spare width in its group, and false holds it
    /// to its natural size; ExpandHeight does the same vertically.
    /// </summary>
    public GUILayoutOption ExpandWidth(bool expand) { return GUILayout.ExpandWidth(expand); }
    public GUILayoutOption ExpandHeight(bool expand) { return GUILayout.ExpandHeight(expand); }
}
