using UnityEngine;

/// <summary>
/// Forwards to the static members of the engine's Object.
/// </summary>
public class DiObject : IObject {
    public void DontDestroyOnLoad(Object target) { Object.DontDestroyOnLoad(target); }
}
