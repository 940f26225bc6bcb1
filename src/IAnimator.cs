/// <summary>
/// Declares one member that turns a name string into an integer hash.
/// </summary>
public interface IAnimator {
int StringToHash(string name);
}
