/// <summary>
/// Another name for the result of CanUseAbility that lets the ability be used.
/// </summary>
public static class AbilityResponse
{
	public const CanUseCondition SUCCESS = CanUseCondition.CanUse;
}
