/// <summary>
/// A currency credit and its reason, as ICurrencyManager reports it.
/// </summary>
public class CreditData
{
	public int Amount;
	public CreditReason CreditReason;
	public CurrencyType CurrencyType;
}
