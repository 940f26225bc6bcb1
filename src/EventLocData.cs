/// <summary>
/// Localisation row of an event; the game reads none of its fields.
/// </summary>
public class EventLocData
{
}
