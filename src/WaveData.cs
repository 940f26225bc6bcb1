/// <summary>
/// Creep wave row; the game reads none of its fields.
/// </summary>
public class WaveData
{
}
