/// <summary>
/// Flashes a unit when it takes damage.
/// </summary>
public interface IUnitDamageFlash
{
	void Flash();
}
