using System.Collections.Generic;
using System.Text;

public static class StringExtensionMethods {

    public static bool IsNullOrEmpty(this string @this) {
        return string.IsNullOrEmpty(@this);
    }

    /// <summary>
    /// Removes the first occurrance in @this of each enumerated remove.
    /// </summary>
    /// <param name="this">String to remove portions of.</param>
    /// <param name="toRemove">String to remove from this.</param>
    /// <returns>String with portions removed.</returns>
    public static string RemoveFirst(
        this string @this,
        IEnumerable<string> toRemove
    ) {
        var result = @this;
        // Each removal applies to the already reduced string: "abcabc" with "b", "b" gives "acac".
        // A value not found is skipped.
        foreach (var value in toRemove) {
            // Ordinal, so culture never affects matching; an empty value matches at 0 and removes
            // nothing.
            var index = result.IndexOf(value, System.StringComparison.Ordinal);
            if (index < 0) {
                continue;
            }
            result = result.Remove(index, value.Length);
        }
        return result;
    }

    public static string LeftOf(this string @this, string separator) {
        // IndexOf(string) here compares by current culture. "abc:def" with ":" gives "abc"; with
        // no separator the whole string is returned.
        var idx = @this.IndexOf(separator);
        return idx >= 0 ? @this.Substring(0, idx) : @this;
    }

    /// <summary>
    /// Replaces characters in @this that occur in <paramref name="toReplaceArray"/>
    /// with <paramref name="replaceWith"/>.
    /// </summary>
    public static string ReplaceWith(
        this string @this,
        char replaceWith,
        params char[] toReplaceArray
    ) {
        var result = new StringBuilder(@this);
        // Every occurrence of each listed char is replaced: "a-b_c" with ' ' and '-', '_' gives "a
        // b c".
        foreach (var arrayValue in toReplaceArray) {
            result.Replace(arrayValue, replaceWith);
        }
        return result.ToString();
    }
}
