/// <summary>
/// Mirrors UnityEngine.AndroidInput, the secondary touch pad of some Android devices.
/// </summary>
public interface IAndroidInput { }
