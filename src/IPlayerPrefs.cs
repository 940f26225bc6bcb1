/// <summary>
/// Mirrors the UnityEngine.PlayerPrefs members that the game uses.
/// </summary>
public interface IPlayerPrefs { }
