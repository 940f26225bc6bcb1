/// <summary>
/// Forwards to the engine's Mathf.
/// </summary>
public class DiMathf : IMathf { }
