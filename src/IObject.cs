using UnityEngine;

/// <summary>
/// Mirrors the static members of UnityEngine.Object that the game uses.
/// </summary>
public interface IObject {
    void DontDestroyOnLoad(Object target);
}
