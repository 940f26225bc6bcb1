/// <summary>
/// Forwards to the engine's AndroidInput.
/// </summary>
public class DiAndroidInput : IAndroidInput { }
