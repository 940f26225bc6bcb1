/// <summary>
/// Something ability effects act on: it takes damage, healing and status conditions. UnitType is
/// null for a target that is not a unit. ApplyDamage's bypassShield and reflectOverlayOverride are
/// Actor's suppressPinata and sendPinata.
/// </summary>
public interface IAbilityEffectHandler
{
	UnitType? UnitType { get; }
	Team Team { get; }
	bool IsDead { get; }

	void ApplyDamage(float amount, bool bypassShield = false, bool reflectOverlayOverride = false, bool suppressFlash = false);
	void RestoreHealth(float amount);
	void ApplyStatusCondition(StatusConditionParameters parameters);
	void RemoveStatusCondition(StatusConditionParameters parameters);
}
