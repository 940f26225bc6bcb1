/// <summary>
/// Forwards to the engine's PlayerPrefs, stored for the whole player.
/// </summary>
public class DiPlayerPrefs : IPlayerPrefs { }
