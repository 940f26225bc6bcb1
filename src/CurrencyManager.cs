using System;
using Newtonsoft.Json;
using UniRx;
using Zenject;

/// <summary>
/// Balances are loaded from save data and then kept locally; each caller tells the server about
/// its own purchase or reward.
/// </summary>
public class CurrencyManager : ICurrencyManager, IDisposable
{
	readonly ReactiveProperty<int> _softCurrency = new ReactiveProperty<int>();
	readonly ReactiveProperty<int> _hardCurrency = new ReactiveProperty<int>();
	readonly ReactiveProperty<int> _usd = new ReactiveProperty<int>();
	readonly CompositeDisposable _disposables = new CompositeDisposable();
	bool _hasLoaded;

	// Injected first: WhenReady needs only this, and it can be called while the other fields are
	// still being resolved (the startup graph is circular).
	[Inject]
	IUpdateManager UpdateManager;

	[Inject]
	ISaveDataManager SaveDataManager;

	public IObservable<Unit> WhenReady()
	{
		return UpdateManager.WhenAsObservable(() => _hasLoaded);
	}

	public IObservable<CreditData> ObserveCredit()
	{
		return Observable.FromEvent<CreditData>(e => _onCredit += e, e => _onCredit -= e);
	}

	event Action<CreditData> _onCredit;

	public ReadOnlyReactiveProperty<int> SoftCurrency
	{
		get { return _softCurrency.ToReadOnlyReactiveProperty(); }
	}

	public ReadOnlyReactiveProperty<int> HardCurrency
	{
		get { return _hardCurrency.ToReadOnlyReactiveProperty(); }
	}

	public ReadOnlyReactiveProperty<int> USD
	{
		get { return _usd.ToReadOnlyReactiveProperty(); }
	}

	public bool DebitSoftCurrency(int amount)
	{
		return Debit(_softCurrency, amount);
	}

	public bool DebitHardCurrency(int amount)
	{
		return Debit(_hardCurrency, amount);
	}

	public void CreditSoftCurrency(int amount, CreditReason reason)
	{
		Credit(_softCurrency, amount, reason, CurrencyType.SoftCurrency);
	}

	public void CreditHardCurrency(int amount, CreditReason reason)
	{
		Credit(_hardCurrency, amount, reason, CurrencyType.HardCurrency);
	}

	public void Dispose()
	{
		_disposables.Dispose();
	}

	[Inject]
	void OnInject()
	{
		SaveDataManager.WhenReady()
			.Subscribe(_ =>
			{
				var data = JsonConvert.DeserializeObject<CurrencyManagerData>(SaveDataManager.GetJSON("CurrencyManagerData"));
				_softCurrency.Value = data.SoftCurrency;
				_hardCurrency.Value = data.HardCurrency;
				_usd.Value = data.USD;
				_hasLoaded = true;
			})
			.AddTo(_disposables);
	}

	bool Debit(ReactiveProperty<int> currency, int amount)
	{
		// A debit larger than the balance is refused and leaves the balance as it was.
		if (currency.Value < amount)
		{
			return false;
		}

		currency.Value -= amount;
		return true;
	}

	void Credit(ReactiveProperty<int> currency, int amount, CreditReason reason, CurrencyType currencyType)
	{
		currency.Value += amount;
		Functional.SafeEvaluate(_onCredit, new CreditData { Amount = amount, CreditReason = reason, CurrencyType = currencyType });
	}

	[Serializable]
	public class CurrencyManagerData
	{
		public int SoftCurrency;
		public int HardCurrency;
		public int USD;
	}
}
