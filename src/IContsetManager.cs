/*
 * Finds available contests, checks and starts participation by event id, and fetches leaderboard
 * entries between a start and end index; every query returns a UniRx observable rather than a
 * direct value.
 */
using System;
using System.Collections.Generic;
using UniRx;

public interface IContsetManager
{
	IObservable<ContestData> ObserveContestChanged();
	IObservable<ContestData> FindAvailableEvent();
	IObservable<bool> IsParticipating(string eventId);
	IObservable<bool> StartParticipatingInEvent(string eventId);
	IObservable<List<LeaderboardData>> GetContestLeaderboard(string eventId, int startIndex, int endIndex);
}
