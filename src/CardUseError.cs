/// <summary>
/// Another name for the result of CanUseCard that lets the card be played.
/// </summary>
public static class CardUseError
{
	public const CanUseCondition NoError = CanUseCondition.Ok;
}
