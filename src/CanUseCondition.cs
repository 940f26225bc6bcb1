/// <summary>
/// Why an ability or card can or cannot be used now. Ok and NoReason are other names for CanUse.
/// </summary>
public enum CanUseCondition
{
	CanUse,
	Ok = CanUse,
	NoReason = CanUse,
	Blocked,
	NotEquipped,
	HeroDead,
	NotCooledDown,
	NotEnoughEnergy,
	AlreadyInUse
}
