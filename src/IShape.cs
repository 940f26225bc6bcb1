/// <summary>
/// Marks a collision shape; overlap tests dispatch on the concrete type.
/// </summary>
public interface IShape
{
}
