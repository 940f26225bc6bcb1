using UnityEngine;

/// <summary>
/// Forwards to the static members of the engine's Object.
/// </summary>
public class DiObject : IObject {
    public Object Instantiate(Object original) { return Object.Instantiate(original); }
    public void Destroy(Object obj) { Object.Destroy(obj); }
    public void DontDestroyOnLoad(Object target) { Object.DontDestroyOnLoad(target); }
}
