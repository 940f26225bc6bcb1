/// <summary>
/// Declares insert and remove operations for shape colliders.
/// </summary>
public interface IQuadCollisionRegistry
{
    void Insert(ShapeCollider quadObject);
    void Remove(ShapeCollider quadObject);
}
