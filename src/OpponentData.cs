/// <summary>
/// Holds an opponent's name.
/// </summary>
public class OpponentData
{
    public string Name;
}
