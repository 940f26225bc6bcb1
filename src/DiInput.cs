using UnityEngine;

/// <summary>
/// Forwards to the engine's Input.
/// </summary>
public class DiInput : IInput {
    public bool GetKeyDown(string name) { return Input.GetKeyDown(name); }
    public bool GetKeyDown(KeyCode key) { return Input.GetKeyDown(key); }
    public bool GetMouseButton(int button) { return Input.GetMouseButton(button); }
    public bool GetMouseButtonDown(int button) { return Input.GetMouseButtonDown(button); }
    public bool GetMouseButtonUp(int button) { return Input.GetMouseButtonUp(button); }
    public Touch GetTouch(int index) { return Input.GetTouch(index); }
    public Vector3 mousePosition { get { return Input.mousePosition; } }
    public bool mousePresent { get { return Input.mousePresent; } }
    public int touchCount { get { return Input.touchCount; } }
    public Touch[] touches { get { return Input.touches; } }
    public bool multiTouchEnabled { get { return Input.multiTouchEnabled; } set { Input.multiTouchEnabled = value; } }
}
