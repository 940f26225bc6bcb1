/// <summary>
/// Mirrors the engine's legacy UnityEngine.Network peer state.
/// </summary>
public interface INetwork { }
