/// <summary>
/// Pairs a card identifier with its level, as read from league deck data.
/// </summary>
public class LeagueCard
{
    public string CardId;
    public int Level;
}
