/// <summary>
/// Marks a component that checks its own setup.
/// </summary>
public interface IValidate
{
}
