/// <summary>
/// Shows a current and a next stat value, flagged as equipped and optionally as loyal.
/// </summary>
public interface IStatPanel
{
	void ShowStats(DisplayStatValue current, DisplayStatValue next, bool isEquipped, bool isLoyal = false);
}
