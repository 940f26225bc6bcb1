/*
 * Reads GameSparks leaderboards as UniRx streams: one player's rank, or a list of entries either
 * by rank range or around the current player. Each stream wraps a callback-based request in
 * Observable.Create with a canceled flag that disposal sets, so late callbacks stop emitting. List
 * queries go through private request classes sharing one interface; each sends its request, keeps
 * the response and maps the response entries into LeaderboardData.
 */
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;
using UnityEngine;
using Zenject;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// One mapped leaderboard row; the mappings here leave OnlineStatus at its default.
/// </summary>
public class LeaderboardData
{
	public string UserId;
	public int Rank;
	public int Score;
	public string DisplayName;
	public string CountryCode;
	public OnlineStatus OnlineStatus;
}

public class GameSparksLeaderboardManager : ILeaderboardManager {
	
	[Inject]
	IGameSparksManager GameSparksManager;

	public IObservable<Unit> WhenReady() {
		return GameSparksManager.WhenReady();
	}

	/// <summary>
	/// Emits at most one rank and then completes; errors are logged and the stream completes with
	/// no value.
	/// </summary>
	public IObservable<int> ObserveGetPlayerRank(string leaderboardId, string playerId) {
		return Observable.Create<int>(observer => {
			var canceled = false;

			Debug.Log("PlayerId: " + playerId);
			new GetLeaderboardEntriesRequest()
				.SetLeaderboards(new List<string>(){leaderboardId})
				.SetPlayer(playerId)
				.Send((response) => {
					if (canceled) {
						return;
					}

					if (response.HasErrors) {
						Debug.LogError(response.Errors.JSON);
						observer.OnCompleted();
						return;
					}

					var data = response.BaseData.GetGSData(leaderboardId);
					if (data == null) {
						observer.OnCompleted();
						return;
					}
					// An entry with no rank is reported as rank 1.
					int rank = data.GetInt("rank").HasValue ? data.GetInt("rank").Value : 1;
					
					observer.OnNext(rank);

					observer.OnCompleted();
				})
			;
            return Disposable.Create(() => canceled = true);
        });
    }

    public IObservable<LeaderboardData> ObserveGetLeaderboard(string leaderboardId, string scoreId) {
        // Ranks 0 to 30 give an offset of 0 and a count of 30 entries.
        return ObserveGetLeaderboardRange(leaderboardId, scoreId, 0, 30);
    }

    public IObservable<LeaderboardData> ObserveGetLeaderboardRange(string leaderboardId, string scoreId, int rankMin, int rankMax) {
        return ObserveGetLeaderboard_Internal(new LeaderboardRequest(leaderboardId, scoreId, rankMin, rankMax));
    }

    /// <summary>
    /// RankMin is 0, so the entry count equals rankDiffMax, e.g. 30.
    /// </summary>
    public IObservable<LeaderboardData> ObserveGetLeaderboardNearPlayer(string leaderboardId, string scoreId, int rankDiffMax=30) {
        return ObserveGetLeaderboard_Internal(new NearbyLeaderboardRequest(leaderboardId, scoreId, 0, rankDiffMax));
    }

    /// <summary>
    /// Entries are emitted only after the whole response arrives; disposal partway through the loop
    /// stops emission and suppresses OnCompleted.
    /// </summary>
    private IObservable<LeaderboardData> ObserveGetLeaderboard_Internal(ILeaderboardRequest request) {
        return Observable.Create<LeaderboardData>(observer => {
            var canceled = false;

            request.Send(() => {
                if (canceled) {
                    return;
                }

                if (request.HasErrors) {
                    Debug.LogError(request.Errors.JSON);
                    observer.OnCompleted();
                    return;
                }

                foreach (var entry in request.LeaderboardData) {
                    if (canceled) {
                        break;
                    }

                    observer.OnNext(entry);
                }

                if (!canceled) {
                    observer.OnCompleted();
                }
            });

            return Disposable.Create(() => canceled = true);
        });
    }

    /// <summary>
    /// Holds the query bounds; the subclasses supply sending and mapping.
    /// </summary>
    private abstract class AbstractLeaderboardRequest : ILeaderboardRequest {

        protected string LeaderboardId {
            get;
            private set;
        }

        protected string ScoreId {
            get;
            private set;
        }

        protected int RankMax {
            get;
            private set;
        }

        protected int RankMin {
            get;
            private set;
        }

        protected int EntryCount {
            // E.g. RankMin 10 and RankMax 25 ask for 15 entries.
            get { return RankMax - RankMin; }
        }


        public AbstractLeaderboardRequest(string leaderboardId, string scoreId, int rankMin, int rankMax) {
            LeaderboardId = leaderboardId;
            ScoreId = scoreId;
            RankMin = rankMin;
            RankMax = rankMax;
        }

        public abstract void Send(Action callback);
        public abstract bool HasErrors { get; }
        public abstract GSData Errors { get; }
        public abstract IEnumerable<LeaderboardData> LeaderboardData { get; }
    }

    private class LeaderboardRequest : AbstractLeaderboardRequest {
        /// <summary>
        /// Assigned only in the Send callback, so HasErrors, Errors and LeaderboardData must be
        /// read after that callback runs.
        /// </summary>
        private LeaderboardDataResponse Response {
            get;
            set;
        }

        public LeaderboardRequest(string leaderboardId, string scoreId, int rankMin, int rankMax) : base(leaderboardId, scoreId, rankMin, rankMax) {}

        public override void Send(Action callback) {
            new LeaderboardDataRequest()
                .SetLeaderboardShortCode(LeaderboardId)
                .SetEntryCount(EntryCount)
                .SetOffset(RankMin)
                .Send((response) => {
                    Response = response;
                    Functional.SafeEvaluate(callback);
                });
        }

        public override bool HasErrors {
            get { return Response.HasErrors; }
        }

        public override GSData Errors {
            get { return Response.Errors; }
        }

        public override IEnumerable<LeaderboardData> LeaderboardData {
            get {
                // A deferred Select, so entries are mapped again on each enumeration. The value
                // stored under ScoreId must be a boxed double or the unboxing cast throws; it is
                // then truncated, so 12.7 becomes 12.
                return Response.Data.Select(entry => {
                    return new LeaderboardData() {
                        UserId = entry.UserId,
                        Rank = (int) entry.Rank.Value,
                        Score = (int) (double) entry.JSONData[ScoreId],
                        DisplayName = entry.UserName,
                        CountryCode = entry.Country
                    };
                });
            }
        }
    }

    private class NearbyLeaderboardRequest : AbstractLeaderboardRequest {
        private AroundMeLeaderboardResponse Response {
            get;
            set;
        }

        public NearbyLeaderboardRequest(string leaderboardId, string scoreId, int rankMin, int rankMax) : base(leaderboardId, scoreId, rankMin, rankMax) {}

        public override void Send(Action callback) {
            // Asks for entries around the current player; RankMin only affects the count.
            new AroundMeLeaderboardRequest()
                .SetLeaderboardShortCode(LeaderboardId)
                .SetEntryCount(EntryCount)
                .Send((response) => {
                    Response = response;
                    Functional.SafeEvaluate(callback);
                });
        }

        public override bool HasErrors {
            get { return Response.HasErrors; }
        }

        public override GSData Errors {
            get { return Response.Errors; }
        }

        public override IEnumerable<LeaderboardData> LeaderboardData {
            get {
                return Response.Data.Select(entry => {
                    return new LeaderboardData() {
                        UserId = entry.UserId,
                        Rank = (int) entry.Rank.Value,
                        Score = (int) (double) entry.JSONData[ScoreId],
                        DisplayName = entry.UserName,
                        CountryCode = entry.Country
                    };
                });
            }
        }
    }

    /// <summary>
    /// Common surface that lets ObserveGetLeaderboard_Internal treat both query kinds alike.
    /// </summary>
    private interface ILeaderboardRequest {
        void Send(Action callback);
        bool HasErrors { get; }
        GSData Errors { get; }
        IEnumerable<LeaderboardData> LeaderboardData { get; }
    }
}
