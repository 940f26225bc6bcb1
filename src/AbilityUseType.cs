/// <summary>
/// Another name for the result of CanUseAbility that lets the ability be used.
/// </summary>
public static class AbilityUseType
{
	public const CanUseCondition Success = CanUseCondition.CanUse;
}
