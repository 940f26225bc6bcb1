using System;
using Newtonsoft.Json.Linq;
using UniRx;
using Zenject;

/// <summary>
/// Server time is the local UTC clock corrected by the offset to the server's clock, read once
/// signed in. Time stamps are milliseconds since the Unix epoch, as LeaguesData uses.
/// </summary>
public class ServerTimeManager : IServerTime, IDisposable
{
	static readonly DateTime kEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// Server clock minus local clock. Static, so LeaguesDataExtentions can read the time without
	/// an instance.
	/// </summary>
	static TimeSpan _offset;

	[Inject]
	IGameSparksManager GameSparksManager;

	[Inject]
	IDesignDataManager DesignDataManager;

	[Inject]
	IUpdateManager UpdateManager;

	readonly CompositeDisposable _disposables = new CompositeDisposable();

	public static long TimeStampInMillis
	{
		get { return (long)(DateTime.UtcNow + _offset - kEpoch).TotalMilliseconds; }
	}

	public DateTime Time
	{
		get { return DateTime.UtcNow + _offset; }
	}

	public DateTime LastMidnight
	{
		get { return Time.Date; }
	}

	public IObservable<DateTime> ObserveLastMidnightChanged()
	{
		return UpdateManager.UpdateAsObservable()
			.Select(_ => LastMidnight)
			.DistinctUntilChanged();
	}

	public DateTime FromTimeStamp(long serverTimeStamp)
	{
		return kEpoch.AddMilliseconds(serverTimeStamp);
	}

	public long ToTimeStamp(DateTime serverDateTime)
	{
		return (long)(serverDateTime - kEpoch).TotalMilliseconds;
	}

	/// <summary>
	/// Every started hour left costs the design value "ServerTimeManager.HardCurrencyPerHour"; a
	/// timer that has run out costs nothing.
	/// </summary>
	public int HardCurrencyCostToRush(TimeSpan remainingTime)
	{
		if (remainingTime <= TimeSpan.Zero)
		{
			return 0;
		}

		var hardCurrencyPerHour = DesignDataManager.GetCachedValue<int>("ServerTimeManager.HardCurrencyPerHour");
		return (int)Math.Ceiling(remainingTime.TotalHours) * hardCurrencyPerHour;
	}

	public void Dispose()
	{
		_disposables.Dispose();
	}

	[Inject]
	void OnInject()
	{
		GameSparksManager.WhenReady()
			.SelectMany(_ => GameSparksManager.SendRequest("ServerTimeManager", "GetServerTime"))
			.Subscribe(response =>
			{
				var serverTime = JObject.Parse(response)["ServerTime"].Value<long>();
				_offset = FromTimeStamp(serverTime) - DateTime.UtcNow;
			})
			.AddTo(_disposables);
	}
}
