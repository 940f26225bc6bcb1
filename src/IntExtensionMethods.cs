/// <summary>
/// Squares an int by multiplying it by itself, e.g. 7 gives 49.
/// </summary>
public static class IntExtensionMethods
{
    public static int Squared(this int @this)
    {
        return @this * @this;
    }
}
