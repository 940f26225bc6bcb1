/*
 * Supplies server time and last midnight, converts long timestamps to DateTime and back, and
 * prices a remaining TimeSpan in hard currency.
 */
using System;
using UniRx;

public interface IServerTime
{
	DateTime Time { get; }

	DateTime LastMidnight { get; }

	IObservable<DateTime> ObserveLastMidnightChanged ();

	DateTime FromTimeStamp ( long serverTimeStamp );

	long ToTimeStamp ( DateTime serverDateTime );

	int HardCurrencyCostToRush ( TimeSpan remainingTime );
}
