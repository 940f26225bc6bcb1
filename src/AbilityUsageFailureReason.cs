/// <summary>
/// Another name for the result of CanUseAbility that lets the ability be used.
/// </summary>
public static class AbilityUsageFailureReason
{
	public const CanUseCondition None = CanUseCondition.CanUse;
}
