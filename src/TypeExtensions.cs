/*
 * Builds readable type names that include generic arguments, and casts reflected custom attributes
 * to a requested type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ModestTree;

using UnityEngine;

public static class TypeExtensions {

    public static
        string ToGenericTypeString(this Type @this) {
        if (!@this.IsGenericType) {
            return @this.PrettyName();
        }

        var f = @this.GetGenericTypeDefinition();
        var g = f.Name;
        // Cuts the arity suffix from the definition name, e.g. List`1 becomes List. Each argument
        // is then named recursively, so nested generics are spelled out in full.
        var s = g.Substring(0, g.IndexOf('`'));
        var p = string.Join(
            ",",
            @this.GetGenericArguments()
                .Select(ToGenericTypeString)
                .ToArray()
        );
        return s + "<" + p + ">";
    }

    public static
        IEnumerable<T> GetCustomAttributes<T>(this Type @this, bool inherit) {
        return @this.GetCustomAttributes(typeof(T), inherit)
            .Select(obj => (T)obj);
    }
}
