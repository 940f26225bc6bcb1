/// <summary>
/// Any implementation holds one read-write info message value.
/// </summary>
public interface IInfoMessageEntry
{
    InfoMessage Message { get; set; }
}
