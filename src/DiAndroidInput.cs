using UnityEngine;

/// <summary>
/// Forwards to the engine's AndroidInput.
/// </summary>
public class DiAndroidInput : IAndroidInput {
    public Touch GetSecondaryTouch(int index) { return AndroidInput.GetSecondaryTouch(index); }
    public int touchCountSecondary { get { return AndroidInput.touchCountSecondary; } }
    public bool secondaryTouchEnabled { get { return AndroidInput.secondaryTouchEnabled; } }
}
