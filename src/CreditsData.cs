/// <summary>
/// Pairs a credits entry id with its string value.
/// </summary>
public class CreditsData 
{
    public string creditsId;
    public string str;
}
