public class FibonacciNumber {
    private int _current;
    private int _next = 1;

    public FibonacciNumber() {
    }

    /// <summary>
    /// Returns 1, 1, 2, 3, 5 and so on; Current is 0 before the first call. Results fit in an int
    /// only through the 46th call.
    /// </summary>
    public int Next() {
        var t = _current;
        _current = _next;
        _next = t + _next;
        return _current;
    }

    public int Current() {
        return _current;
    }
}
