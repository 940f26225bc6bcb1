using UnityEngine;

/// <summary>
/// Mirrors the UnityEngine.Input members that the game uses.
/// </summary>
public interface IInput {
    bool GetKeyDown(string name);
}
