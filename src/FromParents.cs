/// <summary>
/// Injection id for a component found on the injected object's GameObject or one of its parents.
/// </summary>
public static class FromParents
{
    public const string Identifier = "FromParents";
}
