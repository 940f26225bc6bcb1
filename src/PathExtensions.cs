/*
 * Joins any number of path parts by folding Path.Combine from left to right. Zero parts give an
 * empty string, and a single part is returned as is.
 */
using System.IO;

public static class PathExtensions {

    public static string Combine(params string[] paths) {

        if (paths.Length == 0) {
            return string.Empty;
        }

        if (paths.Length == 1) {
            return paths[0];
        }

        var current = paths[0];
        for (var i = 1; i < paths.Length; i++) {
            current = Path.Combine(current, paths[i]);
        }
        return current;
    }
}
