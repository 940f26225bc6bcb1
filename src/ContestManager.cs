using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UniRx;
using Zenject;

/// <summary>
/// Asks the server about the active event. FindAvailableEvent and StartParticipatingInEvent send
/// at once, because callers often do not subscribe; each reply carries its value in "result".
/// </summary>
public class ContestManager : IContsetManager
{
	[Inject]
	IGameSparksManager GameSparksManager;

	event Action<ContestData> _onContestChanged;

	public IObservable<ContestData> ObserveContestChanged()
	{
		return Observable.FromEvent<ContestData>(e => _onContestChanged += e, e => _onContestChanged -= e);
	}

	/// <summary>
	/// A null result means there is no event; it is reported as a change too.
	/// </summary>
	public IObservable<ContestData> FindAvailableEvent()
	{
		return SendNow(GameSparksManager.SendRequest("ContestManager", "FindAvailableEvent")
			.Select(Result<ContestData>)
			.Do(contest => Functional.SafeEvaluate(_onContestChanged, contest)));
	}

	public IObservable<bool> IsParticipating(string eventId)
	{
		return GameSparksManager.SendRequest("ContestManager", "IsParticipating", "eventId", eventId)
			.Select(Result<bool>);
	}

	/// <summary>
	/// Once joined, the event is fetched again so that listeners see the new participation.
	/// </summary>
	public IObservable<bool> StartParticipatingInEvent(string eventId)
	{
		return SendNow(GameSparksManager.SendRequest("ContestManager", "StartParticipatingInEvent", "eventId", eventId)
			.Select(Result<bool>)
			.Do(participating =>
			{
				if (participating)
				{
					FindAvailableEvent();
				}
			}));
	}

	public IObservable<List<LeaderboardData>> GetContestLeaderboard(string eventId, int startIndex, int endIndex)
	{
		return GameSparksManager.SendRequest("ContestManager", "GetContestLeaderboard",
				"eventId", eventId,
				"startIndex", startIndex,
				"endIndex", endIndex)
			.Select(Result<List<LeaderboardData>>);
	}

	static IObservable<T> SendNow<T>(IObservable<T> request)
	{
		var published = request.PublishLast();
		published.Connect();
		return published;
	}

	static T Result<T>(string response)
	{
		JToken result;
		if (!JObject.Parse(response).TryGetValue("result", out result))
		{
			throw new Exception("ContestManager : field result is not parsed");
		}

		return result.ToObject<T>();
	}
}
