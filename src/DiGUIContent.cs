using UnityEngine;

/// <summary>
/// Starts from the engine's GUIContent.none; a replacement set here is shared by every instance.
/// </summary>
public class DiGUIContent : IGUIContent {
    private static GUIContent _none = GUIContent.none;

    public GUIContent none { get { return _none; } set { _none = value; } }
}
