/// <summary>
/// Another name for the result of CanUseCard that lets the card be played.
/// </summary>
public static class UseCardResult
{
	public const CanUseCondition Ok = CanUseCondition.Ok;
}
