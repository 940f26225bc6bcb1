/*
 * Counts the true values among the arguments, e.g. (true, false, true) gives 2.
 */
using System.Linq;

public static class MathfExtensions {

    public static int CountTrue(params bool[] bools) {
        return bools.Count(b => b);
    }
}
