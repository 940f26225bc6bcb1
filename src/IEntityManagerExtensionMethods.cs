/// <summary>
/// Extension overloads that look up an entity by UniqueIdentifier or by ushort and return its
/// component of type T, or null when no entity is found.
/// </summary>
public static class IEntityManagerExtensionMethods {

    public static T FindEntity<T>(this IEntityManager @this, UniqueIdentifier identifier) where T:class
    {
        Entity entity = @this.FindEntity(identifier);
        if (entity == null)
            return null;

        return entity.GetComponent<T>();
    }

    public static T FindEntity<T>(this IEntityManager @this, ushort identifier) where T : class
    {
        Entity entity = @this.FindEntity(identifier);
        if (entity == null)
            return null;

        return entity.GetComponent<T>();
    }
}
