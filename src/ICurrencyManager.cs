/*
 * Holds soft currency, hard currency and USD as read-only reactive properties, with debits that
 * report success as a bool and credits tagged with a CreditReason.
 */
using System;
using UniRx;
using UnityEngine;

public interface ICurrencyManager
{
	IObservable<Unit> WhenReady();

	/// <summary>
	/// Observe every currency transaction.
	/// </summary>
	IObservable<CreditData> ObserveCredit();

	ReadOnlyReactiveProperty<int> SoftCurrency { get; }
	ReadOnlyReactiveProperty<int> HardCurrency { get; }
	ReadOnlyReactiveProperty<int> USD { get; }

	/// <summary>
	/// Returns a bool, so callers must check it before treating a debit as done.
	/// </summary>
	bool DebitSoftCurrency(int amount);
	bool DebitHardCurrency(int amount);

	void CreditSoftCurrency(int amount, CreditReason reason);
	void CreditHardCurrency(int amount, CreditReason reason);
}
