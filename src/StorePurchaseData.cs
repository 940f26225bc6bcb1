/// <summary>
/// A store purchase, as IStoreManager reports it.
/// </summary>
public class StorePurchaseData
{
	public int HardCurrencyPurchased;
	public int SoftCurrencyPurchased;
	public string ChestPurchased;
}
