// Stand-in for the GameSparks SDK's response classes (GameSparks.Api.Responses) that the game reads: views over the
// reply's JSON, under the SDK's wire names.
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class LogEventResponse : GSTypedResponse
    {
        public LogEventResponse(GSData data) : base(data) { }
    }

    public class AuthenticationResponse : GSTypedResponse
    {
        public AuthenticationResponse(GSData data) : base(data) { }

        public string UserId { get { return BaseData.GetString("userId"); } }

        public string DisplayName { get { return BaseData.GetString("displayName"); } }

        public bool? NewPlayer { get { return BaseData.GetBoolean("newPlayer"); } }
    }

    public class AccountDetailsResponse : GSTypedResponse
    {
        public class _Location
        {
            readonly GSData _data;

            internal _Location(GSData data) { _data = data; }

            public string Country { get { return _data.GetString("country"); } }
        }

        public AccountDetailsResponse(GSData data) : base(data) { }

        public string UserId { get { return BaseData.GetString("userId"); } }

        public string DisplayName { get { return BaseData.GetString("displayName"); } }

        public _Location Location
        {
            get
            {
                var location = BaseData.GetGSData("location");
                return location == null ? null : new _Location(location);
            }
        }
    }

    public class ChangeUserDetailsResponse : GSTypedResponse
    {
        public ChangeUserDetailsResponse(GSData data) : base(data) { }
    }

    public class SocialDisconnectResponse : GSTypedResponse
    {
        public SocialDisconnectResponse(GSData data) : base(data) { }
    }

    public class GetDownloadableResponse : GSTypedResponse
    {
        public GetDownloadableResponse(GSData data) : base(data) { }

        public string Url { get { return BaseData.GetString("url"); } }
    }

    public class MatchmakingResponse : GSTypedResponse
    {
        public MatchmakingResponse(GSData data) : base(data) { }
    }

    public class FindPendingMatchesResponse : GSTypedResponse
    {
        public class _PendingMatch
        {
            public class _MatchedPlayer
            {
            }

            readonly GSData _data;

            internal _PendingMatch(GSData data) { _data = data; }

            public string Id { get { return _data.GetString("id"); } }

            public GSData MatchData { get { return _data.GetGSData("matchData"); } }

            public IEnumerable<_MatchedPlayer> MatchedPlayers
            {
                // Each matched player here is an empty object made without reading its entry, so
                // nothing about the player can be read from it, while the SDK's _MatchedPlayer
                // gives that entry's fields, such as PlayerId.
                get { return _data.GetGSDataList("matchedPlayers").Select(p => new _MatchedPlayer()); }
            }
        }

        public FindPendingMatchesResponse(GSData data) : base(data) { }

        public IEnumerable<_PendingMatch> PendingMatches
        {
            get { return BaseData.GetGSDataList("pendingMatches").Select(m => new _PendingMatch(m)); }
        }
    }

    public class JoinPendingMatchResponse : GSTypedResponse
    {
        public JoinPendingMatchResponse(GSData data) : base(data) { }

        public FindPendingMatchesResponse._PendingMatch PendingMatch
        {
            get
            {
                var match = BaseData.GetGSData("pendingMatch");
                return match == null ? null : new FindPendingMatchesResponse._PendingMatch(match);
            }
        }
    }

    public class BuyVirtualGoodResponse : GSTypedResponse
    {
        public BuyVirtualGoodResponse(GSData data) : base(data) { }
    }

    public class AnalyticsResponse : GSTypedResponse
    {
        public AnalyticsResponse(GSData data) : base(data) { }
    }

    public class LeaderboardDataResponse : GSTypedResponse
    {
        public class _LeaderboardData
        {
            readonly GSData _data;

            internal _LeaderboardData(GSData data) { _data = data; }

            public string UserId { get { return _data.GetString("userId"); } }

            public string UserName { get { return _data.GetString("userName"); } }

            public string Country { get { return _data.GetString("country"); } }

            public long? Rank { get { return _data.GetInt("rank"); } }

            public IDictionary<string, object> JSONData { get { return _data.BaseData; } }
        }

        public LeaderboardDataResponse(GSData data) : base(data) { }

        public IEnumerable<_LeaderboardData> Data
        {
            get { return BaseData.GetGSDataList("data").Select(d => new _LeaderboardData(d)); }
        }
    }

    public class AroundMeLeaderboardResponse : GSTypedResponse
    {
        public AroundMeLeaderboardResponse(GSData data) : base(data) { }

        public IEnumerable<LeaderboardDataResponse._LeaderboardData> Data
        {
            get { return BaseData.GetGSDataList("data").Select(d => new LeaderboardDataResponse._LeaderboardData(d)); }
        }
    }

    public class GetLeaderboardEntriesResponse : GSTypedResponse
    {
        public GetLeaderboardEntriesResponse(GSData data) : base(data) { }
    }
}
