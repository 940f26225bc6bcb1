/// <summary>
/// How a catalogue product is bought: with in-game currency or through the store; stored by name.
/// </summary>
public enum PurchaseType
{
	Currency,
	Iap
}
