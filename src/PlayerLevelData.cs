/// <summary>
/// Maps a player level to the experience it needs.
/// </summary>
public class PlayerLevelData
{
    public int level;
    public int xpNeeded;
}
