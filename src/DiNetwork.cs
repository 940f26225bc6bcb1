/// <summary>
/// Forwards to the engine's legacy Network.
/// </summary>
public class DiNetwork : INetwork { }
