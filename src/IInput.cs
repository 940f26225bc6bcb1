using UnityEngine;

/// <summary>
/// Mirrors the UnityEngine.Input members that the game uses: keys, mouse buttons and touches.
/// </summary>
public interface IInput {
    bool GetKeyDown(string name);
    bool GetKeyDown(KeyCode key);
    bool GetMouseButton(int button);
    bool GetMouseButtonDown(int button);
    bool GetMouseButtonUp(int button);
    Touch GetTouch(int index);
    Vector3 mousePosition { get; }
    bool mousePresent { get; }
    int touchCount { get; }
    Touch[] touches { get; }
    bool multiTouchEnabled { get; set; }
}
