/// <summary>
/// Currency of a wallet entry; stored by name.
/// </summary>
public enum CurrencyId
{
	None,
	SoftCurrency,
	HardCurrency
}
