/// <summary>
/// Lists stack outcomes, and declares items that can split off a count or stack another item.
/// </summary>
public enum StackResult {
    CanStackPartial,
    CanStackAll,
    InvalidType,
    MaxOut,
    All,
    Some
}

public interface IItem {
    int StackCount { get; }
    IItem Split(int count);
    StackResult Stack(IItem item);
}
