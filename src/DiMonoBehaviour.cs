/// <summary>
/// Forwards to the engine's MonoBehaviour.
/// </summary>
public class DiMonoBehaviour : IMonoBehaviour { }
