using UnityEngine;

/// <summary>
/// Forwards to MonoBehaviour.print, which logs like Debug.Log.
/// </summary>
public class DiMonoBehaviour : IMonoBehaviour {
    public void print(object message) { MonoBehaviour.print(message); }
}
