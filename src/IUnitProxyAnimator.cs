/// <summary>
/// Is an IUnitAnimator that holds other animators, added with Add and dropped with Clear.
/// </summary>
public interface IUnitProxyAnimator : IUnitAnimator
{
	void Add(IUnitAnimator unitAnimator);

	void Clear();
}
