using UnityEngine;

/// <summary>
/// Mirrors UnityEngine.AndroidInput, the secondary touch pad of some Android devices.
/// </summary>
public interface IAndroidInput {
    Touch GetSecondaryTouch(int index);
    int touchCountSecondary { get; }
    bool secondaryTouchEnabled { get; }
}
