/// <summary>
/// The two in-game currencies.
/// </summary>
public enum CurrencyType
{
	HardCurrency,
	SoftCurrency
}
