/// <summary>
/// Mirrors the static member of UnityEngine.MonoBehaviour.
/// </summary>
public interface IMonoBehaviour { }
