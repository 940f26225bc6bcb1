/// <summary>
/// Something ability effects act on: it takes damage, healing and status conditions. UnitType is
/// null for a target that is not a unit.
/// </summary>
public interface IAbilityEffectHandler
{
	UnitType? UnitType { get; }
	Team Team { get; }
	bool IsDead { get; }

	void ApplyDamage(float amount, bool suppressPinata = false, bool sendPinata = false, bool suppressFlash = false);
	void RestoreHealth(float amount);
	void ApplyStatusCondition(StatusConditionParameters parameters);
	void RemoveStatusCondition(StatusConditionParameters parameters);
}
