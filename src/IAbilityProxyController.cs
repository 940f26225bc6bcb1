/// <summary>
/// One ability controller standing for several, e.g. a structure's turrets; it passes its
/// modifiers on to each controller added.
/// </summary>
public interface IAbilityProxyController : IAbilityController
{
	void Add(IAbilityController controller);
	void Clear();
}
