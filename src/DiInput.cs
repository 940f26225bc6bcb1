using UnityEngine;

/// <summary>
/// Forwards to the engine's Input.
/// </summary>
public class DiInput : IInput {
    public bool GetKeyDown(string name) { return Input.GetKeyDown(name); }
}
