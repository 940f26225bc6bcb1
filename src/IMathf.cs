/// <summary>
/// Mirrors the float members of UnityEngine.Mathf that the game uses most.
/// </summary>
public interface IMathf { }
