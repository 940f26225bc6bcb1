/// <summary>
/// A damage transform with a float Priority; ModifyIncomingDamage returns a new damage value from
/// the given one.
/// </summary>
public interface IDamageModifier
{
	float Priority { get; }
	float ModifyIncomingDamage(float damage);
}
