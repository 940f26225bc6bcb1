/*
 * Null checks that also count destroyed Unity objects as null. Each of the other helpers returns
 * IsNull or its negation.
 */
using UnityEngine;

public static class ObjectExtension
{
    public static bool IsAlive(this object obj)
    {
        return !obj.IsNull();
    }

    public static bool IsNotAlive(this object obj)
    {
        return obj.IsNull();
    }

    public static bool IsNotNull(this object obj)
    {
        return !obj.IsNull();
    }

    public static bool IsNull(this object obj)
    {
        // Destroyed Unity objects compare equal to null only through Unity's overloaded operator,
        // so the cast is needed.
        if (obj is Object && (Object)obj == null)
        {
            return true;
        }

        return obj == null;
    }
}
