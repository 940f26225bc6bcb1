/// <summary>
/// Kind of effect a status condition applies; keys statusConditionTypes in the design data.
/// </summary>
public enum StatusConditionType
{
	AbilityOnTermination,
	BasicAttackStatusCondition,
	CooldownMultiplier,
	Deathless,
	IncomingDamageMultiplier,
	Invisible,
	Knockback,
	LifestealMultiplier,
	LoopAbility,
	MoveSpeedMultiplier,
	OutgoingDamageAdder,
	OutgoingDamageMultiplier,
	ReflectAbility,
	Regeneration,
	SecondsPerEnergyMultiplier,
	SelfReplicate,
	Shield,
	Stun,
	Wind
}
