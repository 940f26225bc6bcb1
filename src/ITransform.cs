/// <summary>
/// A component with a place in the world; ITransformExtensionMethods reads and sets it, and its
/// object's other components are reached through it.
/// </summary>
public interface ITransform
{
	T GetComponent<T>();
}
