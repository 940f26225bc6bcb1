/// <summary>
/// Mirrors UnityEngineInternal.MathfInternal, the smallest floats the engine works with.
/// </summary>
public interface IMathfInternal { }
