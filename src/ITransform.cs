/// <summary>
/// Marks a component that has a place in the world; ITransformExtensionMethods reads and sets it.
/// </summary>
public interface ITransform
{
}
