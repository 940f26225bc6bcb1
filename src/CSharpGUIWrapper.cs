/*
 * Declares six interfaces whose members copy the signatures of Unity's immediate-mode GUI static
 * classes: GUI, GUIContent, GUILayout, GUILayoutUtility, GUIStyle and GUIUtility. Drawing code can
 * call these interfaces instead of the static classes, so it can be given another implementation,
 * for instance one that records calls. The interfaces hold no state of their own. Shared state
 * such as skin, colors, matrix, hot control and keyboard control lives in whatever implements
 * them. Calls follow Unity's immediate-mode rules: controls are issued on every GUI event in the
 * same order, and each Begin call is closed by its matching End call within that event.
 */
using System;
using UnityEngine;

/// <summary>
/// Fixed-position counterpart of Unity's GUI class: every control takes an explicit Rect in the
/// current GUI coordinate space, which enclosing groups, clips, scroll views and the matrix all
/// shift.
/// </summary>
public interface IGUI {
    /// <summary>
    /// A label only draws and never reports input, so unlike Button or Toggle it has no return
    /// value.
    /// </summary>
    void Label(Rect position, string text);

    void Label(Rect position, Texture image);

    void Label(Rect position, GUIContent content);

    void Label(Rect position, string text, GUIStyle style);

    void Label(Rect position, Texture image, GUIStyle style);

    void Label(Rect position, GUIContent content, GUIStyle style);

    void DrawTexture(Rect position, Texture image);

    void DrawTexture(Rect position, Texture image, ScaleMode scaleMode);

    void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend);

    /// <summary>
    /// imageAspect is the width-to-height ratio used for scaling; in Unity's version a value of 0
    /// means the texture's own ratio is used.
    /// </summary>
    void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect);

    /// <summary>
    /// texCoords is in normalized UV space, so Rect(0, 0, 0.5f, 1) draws only the left half of the
    /// texture, stretched over position.
    /// </summary>
    void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords);

    void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend);

    void Box(Rect position, string text);

    void Box(Rect position, Texture image);

    void Box(Rect position, GUIContent content);

    void Box(Rect position, string text, GUIStyle style);

    void Box(Rect position, Texture image, GUIStyle style);

    void Box(Rect position, GUIContent content, GUIStyle style);

    /// <summary>
    /// As in Unity, returns true only during the event in which a click on the control completes,
    /// so the result must be acted on at once rather than kept as a pressed state.
    /// </summary>
    bool Button(Rect position, string text);

    bool Button(Rect position, Texture image);

    bool Button(Rect position, GUIContent content);

    bool Button(Rect position, string text, GUIStyle style);

    bool Button(Rect position, Texture image, GUIStyle style);

    bool Button(Rect position, GUIContent content, GUIStyle style);

    /// <summary>
    /// Unlike Button, returns true on every event while the mouse is held down on the control,
    /// which suits auto-repeating actions.
    /// </summary>
    bool RepeatButton(Rect position, string text);

    bool RepeatButton(Rect position, Texture image);

    bool RepeatButton(Rect position, GUIContent content);

    bool RepeatButton(Rect position, string text, GUIStyle style);

    bool RepeatButton(Rect position, Texture image, GUIStyle style);

    bool RepeatButton(Rect position, GUIContent content, GUIStyle style);

    /// <summary>
    /// Immediate-mode text fields keep no text themselves: the caller passes its current string and
    /// must store the returned one, or the user's edits are lost on the next frame.
    /// </summary>
    string TextField(Rect position, string text);

    /// <summary>
    /// maxLength caps what the user can type: with maxLength 4, typing a fifth character into
    /// "abcd" still returns "abcd".
    /// </summary>
    string TextField(Rect position, string text, int maxLength);

    string TextField(Rect position, string text, GUIStyle style);

    string TextField(Rect position, string text, int maxLength, GUIStyle style);

    /// <summary>
    /// Shows maskChar in place of each character, so "abc" with '*' appears as "***", while the
    /// returned string holds the real characters.
    /// </summary>
    string PasswordField(Rect position, string password, char maskChar);

    string PasswordField(Rect position, string password, char maskChar, int maxLength);

    string PasswordField(Rect position, string password, char maskChar, GUIStyle style);

    string PasswordField(Rect position, string password, char maskChar, int maxLength, GUIStyle style);

    /// <summary>
    /// Same return contract as TextField, but the text may span several lines.
    /// </summary>
    string TextArea(Rect position, string text);

    string TextArea(Rect position, string text, int maxLength);

    string TextArea(Rect position, string text, GUIStyle style);

    string TextArea(Rect position, string text, int maxLength, GUIStyle style);

    /// <summary>
    /// Returns the new state: a click flips value, so passing true returns false on the click event
    /// and true on other events; the caller must store it.
    /// </summary>
    bool Toggle(Rect position, bool value, string text);

    bool Toggle(Rect position, bool value, Texture image);

    bool Toggle(Rect position, bool value, GUIContent content);

    bool Toggle(Rect position, bool value, string text, GUIStyle style);

    bool Toggle(Rect position, bool value, Texture image, GUIStyle style);

    bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style);

    /// <summary>
    /// This overload takes an explicit control id, such as one from IGUIUtility.GetControlID,
    /// instead of one assigned by position in the call order.
    /// </summary>
    bool Toggle(Rect position, int id, bool value, GUIContent content, GUIStyle style);

    /// <summary>
    /// Returns the index of the clicked button, or selected unchanged if nothing was clicked; the
    /// array length sets how many buttons share position.
    /// </summary>
    int Toolbar(Rect position, int selected, string[] texts);

    int Toolbar(Rect position, int selected, Texture[] images);

    int Toolbar(Rect position, int selected, GUIContent[] content);

    int Toolbar(Rect position, int selected, string[] texts, GUIStyle style);

    int Toolbar(Rect position, int selected, Texture[] images, GUIStyle style);

    int Toolbar(Rect position, int selected, GUIContent[] contents, GUIStyle style);

    /// <summary>
    /// xCount is the number of buttons per row, so seven texts with xCount 3 are laid out as rows
    /// of 3, 3 and 1.
    /// </summary>
    int SelectionGrid(Rect position, int selected, string[] texts, int xCount);

    int SelectionGrid(Rect position, int selected, Texture[] images, int xCount);

    int SelectionGrid(Rect position, int selected, GUIContent[] content, int xCount);

    int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style);

    int SelectionGrid(Rect position, int selected, Texture[] images, int xCount, GUIStyle style);

    int SelectionGrid(Rect position, int selected, GUIContent[] contents, int xCount, GUIStyle style);

    /// <summary>
    /// The returned value lies between leftValue and rightValue, and the thumb sits at value's
    /// fraction of that range: 2.5 in 0 to 10 is a quarter of the way along.
    /// </summary>
    float HorizontalSlider(Rect position, float value, float leftValue, float rightValue);

    float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider,
        GUIStyle thumb);

    /// <summary>
    /// topValue maps to the top edge of position and bottomValue to the bottom edge.
    /// </summary>
    float VerticalSlider(Rect position, float value, float topValue, float bottomValue);

    float VerticalSlider(Rect position, float value, float topValue, float bottomValue, GUIStyle slider, GUIStyle thumb);

    /// <summary>
    /// General form behind both slider directions: horiz picks the axis, size is the thumb's extent
    /// in value units, and id is the control ID to use.
    /// </summary>
    float Slider(Rect position, float value, float size, float start, float end, GUIStyle slider, GUIStyle thumb,
        bool horiz, int id);

    /// <summary>
    /// size is the visible portion in value units, so the value reaches at most rightValue minus
    /// size: with a range of 0 to 100 and size 10, the largest value is 90.
    /// </summary>
    float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue);

    float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue,
        GUIStyle style);

    float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue);

    float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue, GUIStyle style);

    /// <summary>
    /// Opens a clipping region that must be closed with EndClip; content drawn inside it is moved
    /// by the given offsets.
    /// </summary>
    void BeginClip(Rect position, Vector2 scrollOffset, Vector2 renderOffset, bool resetOffset);

    /// <summary>
    /// Controls inside a group use coordinates relative to the group's top-left corner and are
    /// clipped to it; each BeginGroup needs one EndGroup in the same event.
    /// </summary>
    void BeginGroup(Rect position);

    void BeginGroup(Rect position, string text);

    void BeginGroup(Rect position, Texture image);

    void BeginGroup(Rect position, GUIContent content);

    void BeginGroup(Rect position, GUIStyle style);

    void BeginGroup(Rect position, string text, GUIStyle style);

    void BeginGroup(Rect position, Texture image, GUIStyle style);

    void BeginGroup(Rect position, GUIContent content, GUIStyle style);

    void EndGroup();

    void BeginClip(Rect position);

    void EndClip();

    /// <summary>
    /// Returns the new scroll position, which the caller must keep and pass back next frame;
    /// viewRect is the full content area, and scrollbars appear when it is larger than position.
    /// </summary>
    Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect);

    Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal,
        bool alwaysShowVertical);

    Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar,
        GUIStyle verticalScrollbar);

    Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal,
        bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar);

    void EndScrollView();

    /// <summary>
    /// handleScrollWheel sets whether the view reacts to the mouse wheel.
    /// </summary>
    void EndScrollView(bool handleScrollWheel);

    /// <summary>
    /// Scrolls the enclosing scroll views so that position becomes visible; ScrollTowards moves by
    /// at most maxDelta per call.
    /// </summary>
    void ScrollTo(Rect position);

    bool ScrollTowards(Rect position, float maxDelta);

    /// <summary>
    /// Returns the window's Rect, which changes when the user drags the window, so the caller must
    /// store it; func draws the contents in window-relative coordinates, and id must be unique per
    /// window.
    /// </summary>
    Rect Window(int id, Rect clientRect, GUI.WindowFunction func, string text);

    Rect Window(int id, Rect clientRect, GUI.WindowFunction func, Texture image);

    Rect Window(int id, Rect clientRect, GUI.WindowFunction func, GUIContent content);

    Rect Window(int id, Rect clientRect, GUI.WindowFunction func, string text, GUIStyle style);

    Rect Window(int id, Rect clientRect, GUI.WindowFunction func, Texture image, GUIStyle style);

    Rect Window(int id, Rect clientRect, GUI.WindowFunction func, GUIContent title, GUIStyle style);

    /// <summary>
    /// While shown, a modal window takes input away from the rest of the GUI;
    /// IGUIUtility.hasModalWindow reports that state.
    /// </summary>
    Rect ModalWindow(int id, Rect clientRect, GUI.WindowFunction func, string text);

    Rect ModalWindow(int id, Rect clientRect, GUI.WindowFunction func, Texture image);

    Rect ModalWindow(int id, Rect clientRect, GUI.WindowFunction func, GUIContent content);

    Rect ModalWindow(int id, Rect clientRect, GUI.WindowFunction func, string text, GUIStyle style);

    Rect ModalWindow(int id, Rect clientRect, GUI.WindowFunction func, Texture image, GUIStyle style);

    Rect ModalWindow(int id, Rect clientRect, GUI.WindowFunction func, GUIContent content, GUIStyle style);

    /// <summary>
    /// Called from inside a window function; with no argument the whole window is the drag handle,
    /// while the Rect overload limits dragging to that area.
    /// </summary>
    void DragWindow();

    /// <summary>
    /// The name applies to the next control issued, so this must be called just before that
    /// control; FocusControl and GetNameOfFocusedControl refer to controls by these same names.
    /// </summary>
    void SetNextControlName(string name);

    string GetNameOfFocusedControl();

    void FocusControl(string name);

    void DragWindow(Rect position);

    /// <summary>
    /// windowID is the id that was passed to Window or ModalWindow.
    /// </summary>
    void BringWindowToFront(int windowID);

    void BringWindowToBack(int windowID);

    void FocusWindow(int windowID);

    void UnfocusWindow();

    /// <summary>
    /// These properties are global GUI state: a value set here stays in force for every later
    /// control until changed, so callers usually restore the previous value after use.
    /// </summary>
    GUISkin skin { get; set; }

    /// <summary>
    /// matrix transforms all GUI drawing; IGUIUtility.RotateAroundPivot and ScaleAroundPivot modify
    /// it.
    /// </summary>
    Matrix4x4 matrix { get; set; }

    string tooltip { get; set; }

    /// <summary>
    /// color tints both background and content, while backgroundColor and contentColor tint only
    /// one of them; the tints multiply together.
    /// </summary>
    Color color { get; set; }

    Color backgroundColor { get; set; }

    Color contentColor { get; set; }

    /// <summary>
    /// changed becomes true when any control's input alters a value; the usual pattern is to clear
    /// it, draw controls, and then read it.
    /// </summary>
    bool changed { get; set; }

    /// <summary>
    /// While enabled is false, later controls are drawn but ignore input.
    /// </summary>
    bool enabled { get; set; }

    /// <summary>
    /// depth orders the drawing of separate OnGUI scripts; lower values are drawn on top.
    /// </summary>
    int depth { get; set; }
}

/// <summary>
/// Exposes the shared empty GUIContent, for controls that need content but should show none.
/// </summary>
public interface IGUIContent {
    GUIContent none { get; set; }
}

/// <summary>
/// Automatic-layout counterpart of IGUI: controls take no Rect, because the layout system assigns
/// one, and each control runs once in the Layout event to size it and again in later events to
/// draw.
/// </summary>
public interface IGUILayout {
    /// <summary>
    /// options is a plain array rather than params, so callers must pass an array, or null,
    /// explicitly; leaving the argument out does not compile.
    /// </summary>
    void Label(Texture image, GUILayoutOption[] options);

    void Label(string text, GUILayoutOption[] options);

    void Label(GUIContent content, GUILayoutOption[] options);

    void Label(Texture image, GUIStyle style, GUILayoutOption[] options);

    void Label(string text, GUIStyle style, GUILayoutOption[] options);

    void Label(GUIContent content, GUIStyle style, GUILayoutOption[] options);

    void Box(Texture image, GUILayoutOption[] options);

    void Box(string text, GUILayoutOption[] options);

    void Box(GUIContent content, GUILayoutOption[] options);

    void Box(Texture image, GUIStyle style, GUILayoutOption[] options);

    void Box(string text, GUIStyle style, GUILayoutOption[] options);

    void Box(GUIContent content, GUIStyle style, GUILayoutOption[] options);

    bool Button(Texture image, GUILayoutOption[] options);

    bool Button(string text, GUILayoutOption[] options);

    bool Button(GUIContent content, GUILayoutOption[] options);

    bool Button(Texture image, GUIStyle style, GUILayoutOption[] options);

    bool Button(string text, GUIStyle style, GUILayoutOption[] options);

    bool Button(GUIContent content, GUIStyle style, GUILayoutOption[] options);

    bool RepeatButton(Texture image, GUILayoutOption[] options);

    bool RepeatButton(string text, GUILayoutOption[] options);

    bool RepeatButton(GUIContent content, GUILayoutOption[] options);

    bool RepeatButton(Texture image, GUIStyle style, GUILayoutOption[] options);

    bool RepeatButton(string text, GUIStyle style, GUILayoutOption[] options);

    bool RepeatButton(GUIContent content, GUIStyle style, GUILayoutOption[] options);

    string TextField(string text, GUILayoutOption[] options);

    string TextField(string text, int maxLength, GUILayoutOption[] options);

    string TextField(string text, GUIStyle style, GUILayoutOption[] options);

    string TextField(string text, int maxLength, GUIStyle style, GUILayoutOption[] options);

    string PasswordField(string password, char maskChar, GUILayoutOption[] options);

    string PasswordField(string password, char maskChar, int maxLength, GUILayoutOption[] options);

    string PasswordField(string password, char maskChar, GUIStyle style, GUILayoutOption[] options);

    string PasswordField(string password, char maskChar, int maxLength, GUIStyle style,
        GUILayoutOption[] options);

    string TextArea(string text, GUILayoutOption[] options);

    string TextArea(string text, int maxLength, GUILayoutOption[] options);

    string TextArea(string text, GUIStyle style, GUILayoutOption[] options);

    string TextArea(string text, int maxLength, GUIStyle style, GUILayoutOption[] options);

    bool Toggle(bool value, Texture image, GUILayoutOption[] options);

    bool Toggle(bool value, string text, GUILayoutOption[] options);

    bool Toggle(bool value, GUIContent content, GUILayoutOption[] options);

    bool Toggle(bool value, Texture image, GUIStyle style, GUILayoutOption[] options);

    bool Toggle(bool value, string text, GUIStyle style, GUILayoutOption[] options);

    bool Toggle(bool value, GUIContent content, GUIStyle style, GUILayoutOption[] options);

    int Toolbar(int selected, string[] texts, GUILayoutOption[] options);

    int Toolbar(int selected, Texture[] images, GUILayoutOption[] options);

    int Toolbar(int selected, GUIContent[] content, GUILayoutOption[] options);

    int Toolbar(int selected, string[] texts, GUIStyle style, GUILayoutOption[] options);

    int Toolbar(int selected, Texture[] images, GUIStyle style, GUILayoutOption[] options);

    int Toolbar(int selected, GUIContent[] contents, GUIStyle style, GUILayoutOption[] options);

    int SelectionGrid(int selected, string[] texts, int xCount, GUILayoutOption[] options);

    int SelectionGrid(int selected, Texture[] images, int xCount, GUILayoutOption[] options);

    int SelectionGrid(int selected, GUIContent[] content, int xCount, GUILayoutOption[] options);

    int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, GUILayoutOption[] options);

    int SelectionGrid(int selected, Texture[] images, int xCount, GUIStyle style, GUILayoutOption[] options);

    int SelectionGrid(int selected, GUIContent[] contents, int xCount, GUIStyle style,
        GUILayoutOption[] options);

    float HorizontalSlider(float value, float leftValue, float rightValue, GUILayoutOption[] options);

    float HorizontalSlider(float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb,
        GUILayoutOption[] options);

    float VerticalSlider(float value, float leftValue, float rightValue, GUILayoutOption[] options);

    float VerticalSlider(float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb,
        GUILayoutOption[] options);

    float HorizontalScrollbar(float value, float size, float leftValue, float rightValue,
        GUILayoutOption[] options);

    float HorizontalScrollbar(float value, float size, float leftValue, float rightValue, GUIStyle style,
        GUILayoutOption[] options);

    float VerticalScrollbar(float value, float size, float topValue, float bottomValue, GUILayoutOption[] options);

    float VerticalScrollbar(float value, float size, float topValue, float bottomValue, GUIStyle style,
        GUILayoutOption[] options);

    /// <summary>
    /// Space adds fixed pixels along the current group's direction; FlexibleSpace absorbs leftover
    /// space, so one placed before a button in a horizontal group pushes the button to the right
    /// edge.
    /// </summary>
    void Space(float pixels);

    void FlexibleSpace();

    /// <summary>
    /// Starts a row that must be closed by EndHorizontal in the same event; BeginVertical and
    /// EndVertical pair the same way for columns.
    /// </summary>
    void BeginHorizontal(GUILayoutOption[] options);

    void BeginHorizontal(GUIStyle style, GUILayoutOption[] options);

    void BeginHorizontal(string text, GUIStyle style, GUILayoutOption[] options);

    void BeginHorizontal(Texture image, GUIStyle style, GUILayoutOption[] options);

    void BeginHorizontal(GUIContent content, GUIStyle style, GUILayoutOption[] options);

    void EndHorizontal();

    void BeginVertical(GUILayoutOption[] options);

    void BeginVertical(GUIStyle style, GUILayoutOption[] options);

    void BeginVertical(string text, GUIStyle style, GUILayoutOption[] options);

    void BeginVertical(Texture image, GUIStyle style, GUILayoutOption[] options);

    void BeginVertical(GUIContent content, GUIStyle style, GUILayoutOption[] options);

    void EndVertical();

    /// <summary>
    /// Defines a fixed screen rectangle inside which automatic layout runs, linking IGUI
    /// positioning with IGUILayout; it is closed by EndArea.
    /// </summary>
    void BeginArea(Rect screenRect);

    void BeginArea(Rect screenRect, string text);

    void BeginArea(Rect screenRect, Texture image);

    void BeginArea(Rect screenRect, GUIContent content);

    void BeginArea(Rect screenRect, GUIStyle style);

    void BeginArea(Rect screenRect, string text, GUIStyle style);

    void BeginArea(Rect screenRect, Texture image, GUIStyle style);

    void BeginArea(Rect screenRect, GUIContent content, GUIStyle style);

    void EndArea();

    /// <summary>
    /// As with IGUI, returns the updated scroll position to keep; here the content size comes from
    /// the layout of the controls inside rather than from a viewRect.
    /// </summary>
    Vector2 BeginScrollView(Vector2 scrollPosition, GUILayoutOption[] options);

    Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical,
        GUILayoutOption[] options);

    Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar,
        GUILayoutOption[] options);

    Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style);

    Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, GUILayoutOption[] options);

    Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical,
        GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, GUILayoutOption[] options);

    Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical,
        GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, GUIStyle background,
        GUILayoutOption[] options);

    void EndScrollView();

    /// <summary>
    /// screenRect gives the starting size, and the layout of the controls drawn by func can grow
    /// it.
    /// </summary>
    Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, GUILayoutOption[] options);

    Rect Window(int id, Rect screenRect, GUI.WindowFunction func, Texture image, GUILayoutOption[] options);

    Rect Window(int id, Rect screenRect, GUI.WindowFunction func, GUIContent content, GUILayoutOption[] options);

    Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, GUIStyle style,
        GUILayoutOption[] options);

    Rect Window(int id, Rect screenRect, GUI.WindowFunction func, Texture image, GUIStyle style,
        GUILayoutOption[] options);

    Rect Window(int id, Rect screenRect, GUI.WindowFunction func, GUIContent content, GUIStyle style,
        GUILayoutOption[] options);

    /// <summary>
    /// Factories for the GUILayoutOption values placed in options arrays: Width and Height fix a
    /// size, Min and Max bound it, and Expand lets a control take spare space.
    /// </summary>
    GUILayoutOption Width(float width);
    GUILayoutOption MinWidth(float minWidth);
    GUILayoutOption MaxWidth(float maxWidth);
    GUILayoutOption Height(float height);
    GUILayoutOption MinHeight(float minHeight);
    GUILayoutOption MaxHeight(float maxHeight);
    GUILayoutOption ExpandWidth(bool expand);
    GUILayoutOption ExpandHeight(bool expand);
}

/// <summary>
/// Reserves space in the current automatic layout and returns its Rect, so IGUI calls can be mixed
/// into a layout group.
/// </summary>
public interface IGUILayoutUtility {
    /// <summary>
    /// During the Layout event the returned Rect is only a placeholder; later events get the final
    /// position.
    /// </summary>
    Rect GetRect(GUIContent content, GUIStyle style);

    Rect GetRect(GUIContent content, GUIStyle style, GUILayoutOption[] options);

    Rect GetRect(float width, float height);

    Rect GetRect(float width, float height, GUIStyle style);

    Rect GetRect(float width, float height, GUILayoutOption[] options);

    Rect GetRect(float width, float height, GUIStyle style, GUILayoutOption[] options);

    Rect GetRect(float minWidth, float maxWidth, float minHeight, float maxHeight);

    Rect GetRect(float minWidth, float maxWidth, float minHeight, float maxHeight, GUIStyle style);

    Rect GetRect(float minWidth, float maxWidth, float minHeight, float maxHeight, GUILayoutOption[] options);

    Rect GetRect(float minWidth, float maxWidth, float minHeight, float maxHeight, GUIStyle style,
        GUILayoutOption[] options);

    /// <summary>
    /// Returns the Rect of the most recent layout control; like GetRect, it is only meaningful
    /// outside the Layout event.
    /// </summary>
    Rect GetLastRect();

    /// <summary>
    /// aspect is width divided by height, so aspect 2 in a slot 300 pixels wide gives a Rect 150
    /// pixels tall.
    /// </summary>
    Rect GetAspectRect(float aspect);

    Rect GetAspectRect(float aspect, GUIStyle style);

    Rect GetAspectRect(float aspect, GUILayoutOption[] options);

    Rect GetAspectRect(float aspect, GUIStyle style, GUILayoutOption[] options);
}

/// <summary>
/// Exposes the built-in style that draws nothing, for controls that should stay invisible but still
/// take input.
/// </summary>
public interface IGUIStyle {
    GUIStyle none { get; }
}

/// <summary>
/// Low-level hooks for custom controls: control IDs, per-control state objects, focus and
/// coordinate conversion.
/// </summary>
public interface IGUIUtility {
    /// <summary>
    /// IDs are handed out in call order, so a custom control must request its ID on every event in
    /// the same order, or the ID shifts and the control's state is lost.
    /// </summary>
    int GetControlID(FocusType focus);

    int GetControlID(GUIContent contents, FocusType focus);

    int GetControlID(FocusType focus, Rect position);

    /// <summary>
    /// hint is mixed into the ID so that adding or removing other controls disturbs it less.
    /// </summary>
    int GetControlID(int hint, FocusType focus, Rect position);

    int GetControlID(GUIContent contents, FocusType focus, Rect position);

    /// <summary>
    /// GetStateObject creates an instance of t for controlID if none exists yet, while
    /// QueryStateObject only looks one up and can return null.
    /// </summary>
    object GetStateObject(Type t, int controlID);

    object QueryStateObject(Type t, int controlID);

    /// <summary>
    /// Ends the rest of the current GUI pass by throwing an exception, for use after a call that
    /// changes GUI state mid-event.
    /// </summary>
    void ExitGUI();

    /// <summary>
    /// Converts between GUI space, which includes groups and the matrix, and screen pixels.
    /// </summary>
    Vector2 GUIToScreenPoint(Vector2 guiPoint);

    Vector2 ScreenToGUIPoint(Vector2 screenPoint);

    Rect ScreenToGUIRect(Rect screenRect);

    void RotateAroundPivot(float angle, Vector2 pivotPoint);

    void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint);

    int GetControlID(int hint, FocusType focus);

    /// <summary>
    /// hotControl is the ID of the control currently being pressed or dragged, and 0 when there is
    /// none; custom controls set it on mouse down and clear it on mouse up.
    /// </summary>
    int hotControl { get; set; }

    /// <summary>
    /// keyboardControl is the ID of the control that receives key events.
    /// </summary>
    int keyboardControl { get; set; }

    /// <summary>
    /// Reads and writes the system clipboard text.
    /// </summary>
    string systemCopyBuffer { get; set; }

    bool hasModalWindow { get; }
}
