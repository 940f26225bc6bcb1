using UnityEngine;

/// <summary>
/// Mirrors the static members of UnityEngine.Object that the game uses.
/// </summary>
public interface IObject {
    Object Instantiate(Object original);
    void Destroy(Object obj);
    void DontDestroyOnLoad(Object target);
}
