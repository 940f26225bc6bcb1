/*
 * Buys chests and SC or HC packs by ID, tells whether an ad can be watched, records watched ads
 * and streams purchase data.
 */
using UniRx;


public interface IStoreManager
{
	bool CanWatchAd { get; }

	void ReportAdWatched();

	IObservable<StorePurchaseData> ObservePurchase();

	void BuyChest(string chestId);

	void BuySC(string packId);

	void BuyHC(string packId);
}
