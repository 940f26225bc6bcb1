/// <summary>
/// Forwards to the engine's MathfInternal.
/// </summary>
public class DiMathfInternal : IMathfInternal { }
