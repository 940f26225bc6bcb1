// Stand-in for the GameSparks SDK's request classes (GameSparks.Api.Requests) that the game sends: each setter writes
// its field of the request's JSON under the SDK's wire name.
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
    public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
    {
        public LogEventRequest() : base(".LogEventRequest") { }

        public LogEventRequest SetEventKey(string eventKey) { return Set("eventKey", eventKey); }

        public LogEventRequest SetEventAttribute(string key, string value) { return Set(key, value); }

        public LogEventRequest SetEventAttribute(string key, long value) { return Set(key, value); }
    }

    public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
    {
        public DeviceAuthenticationRequest() : base(".DeviceAuthenticationRequest") { }

        public DeviceAuthenticationRequest SetDisplayName(string displayName) { return Set("displayName", displayName); }
    }

    public class AuthenticationRequest : GSTypedRequest<AuthenticationRequest, AuthenticationResponse>
    {
        public AuthenticationRequest() : base(".AuthenticationRequest") { }

        public AuthenticationRequest SetUserName(string userName) { return Set("userName", userName); }

        public AuthenticationRequest SetPassword(string password) { return Set("password", password); }
    }

    public class FacebookConnectRequest : GSTypedRequest<FacebookConnectRequest, AuthenticationResponse>
    {
        public FacebookConnectRequest() : base(".FacebookConnectRequest") { }

        public FacebookConnectRequest SetAccessToken(string accessToken) { return Set("accessToken", accessToken); }

        public FacebookConnectRequest SetDoNotLinkToCurrentPlayer(bool value) { return Set("doNotLinkToCurrentPlayer", value); }

        public FacebookConnectRequest SetSwitchIfPossible(bool value) { return Set("switchIfPossible", value); }

        public FacebookConnectRequest SetSyncDisplayName(bool value) { return Set("syncDisplayName", value); }
    }

    public class GooglePlayConnectRequest : GSTypedRequest<GooglePlayConnectRequest, AuthenticationResponse>
    {
        public GooglePlayConnectRequest() : base(".GooglePlayConnectRequest") { }

        public GooglePlayConnectRequest SetCode(string code) { return Set("code", code); }

        public GooglePlayConnectRequest SetDisplayName(string displayName) { return Set("displayName", displayName); }

        public GooglePlayConnectRequest SetRedirectUri(string redirectUri) { return Set("redirectUri", redirectUri); }
    }

    public class SocialDisconnectRequest : GSTypedRequest<SocialDisconnectRequest, SocialDisconnectResponse>
    {
        public SocialDisconnectRequest() : base(".SocialDisconnectRequest") { }

        public SocialDisconnectRequest SetSystemId(string systemId) { return Set("systemId", systemId); }
    }

    public class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse>
    {
        public AccountDetailsRequest() : base(".AccountDetailsRequest") { }
    }

    public class ChangeUserDetailsRequest : GSTypedRequest<ChangeUserDetailsRequest, ChangeUserDetailsResponse>
    {
        public ChangeUserDetailsRequest() : base(".ChangeUserDetailsRequest") { }

        public ChangeUserDetailsRequest SetDisplayName(string displayName) { return Set("displayName", displayName); }

        public ChangeUserDetailsRequest SetUserName(string userName) { return Set("userName", userName); }

        public ChangeUserDetailsRequest SetNewPassword(string newPassword) { return Set("newPassword", newPassword); }
    }

    public class GetDownloadableRequest : GSTypedRequest<GetDownloadableRequest, GetDownloadableResponse>
    {
        public GetDownloadableRequest() : base(".GetDownloadableRequest") { }

        public GetDownloadableRequest SetShortCode(string shortCode) { return Set("shortCode", shortCode); }
    }

    public class MatchmakingRequest : GSTypedRequest<MatchmakingRequest, MatchmakingResponse>
    {
        public MatchmakingRequest() : base(".MatchmakingRequest") { }

        public MatchmakingRequest SetMatchShortCode(string matchShortCode) { return Set("matchShortCode", matchShortCode); }

        public MatchmakingRequest SetMatchGroup(string matchGroup) { return Set("matchGroup", matchGroup); }

        public MatchmakingRequest SetSkill(long skill) { return Set("skill", skill); }

        public MatchmakingRequest SetAction(string action) { return Set("action", action); }
    }

    public class FindPendingMatchesRequest : GSTypedRequest<FindPendingMatchesRequest, FindPendingMatchesResponse>
    {
        public FindPendingMatchesRequest() : base(".FindPendingMatchesRequest") { }

        public FindPendingMatchesRequest SetMatchShortCode(string matchShortCode) { return Set("matchShortCode", matchShortCode); }

        public FindPendingMatchesRequest SetMatchGroup(string matchGroup) { return Set("matchGroup", matchGroup); }

        public FindPendingMatchesRequest SetMaxMatchesToFind(long maxMatchesToFind) { return Set("maxMatchesToFind", maxMatchesToFind); }
    }

    public class JoinPendingMatchRequest : GSTypedRequest<JoinPendingMatchRequest, JoinPendingMatchResponse>
    {
        public JoinPendingMatchRequest() : base(".JoinPendingMatchRequest") { }

        public JoinPendingMatchRequest SetMatchShortCode(string matchShortCode) { return Set("matchShortCode", matchShortCode); }

        public JoinPendingMatchRequest SetMatchGroup(string matchGroup) { return Set("matchGroup", matchGroup); }

        public JoinPendingMatchRequest SetPendingMatchId(string pendingMatchId) { return Set("pendingMatchId", pendingMatchId); }
    }

    public class GooglePlayBuyGoodsRequest : GSTypedRequest<GooglePlayBuyGoodsRequest, BuyVirtualGoodResponse>
    {
        public GooglePlayBuyGoodsRequest() : base(".GooglePlayBuyGoodsRequest") { }

        public GooglePlayBuyGoodsRequest SetSignature(string signature) { return Set("signature", signature); }

        public GooglePlayBuyGoodsRequest SetSignedData(string signedData) { return Set("signedData", signedData); }
    }

    public class AnalyticsRequest : GSTypedRequest<AnalyticsRequest, AnalyticsResponse>
    {
        public AnalyticsRequest() : base(".AnalyticsRequest") { }

        public AnalyticsRequest SetKey(string key) { return Set("key", key); }

        public AnalyticsRequest SetData(GSRequestData data) { return Set("data", data.BaseData); }

        public AnalyticsRequest SetStart(bool start) { return Set("start", start); }

        public AnalyticsRequest SetEnd(bool end) { return Set("end", end); }
    }

    public class LeaderboardDataRequest : GSTypedRequest<LeaderboardDataRequest, LeaderboardDataResponse>
    {
        public LeaderboardDataRequest() : base(".LeaderboardDataRequest") { }

        public LeaderboardDataRequest SetLeaderboardShortCode(string shortCode) { return Set("leaderboardShortCode", shortCode); }

        public LeaderboardDataRequest SetEntryCount(long entryCount) { return Set("entryCount", entryCount); }

        public LeaderboardDataRequest SetOffset(long offset) { return Set("offset", offset); }
    }

    public class AroundMeLeaderboardRequest : GSTypedRequest<AroundMeLeaderboardRequest, AroundMeLeaderboardResponse>
    {
        public AroundMeLeaderboardRequest() : base(".AroundMeLeaderboardRequest") { }

        public AroundMeLeaderboardRequest SetLeaderboardShortCode(string shortCode) { return Set("leaderboardShortCode", shortCode); }

        public AroundMeLeaderboardRequest SetEntryCount(long entryCount) { return Set("entryCount", entryCount); }
    }

    public class GetLeaderboardEntriesRequest : GSTypedRequest<GetLeaderboardEntriesRequest, GetLeaderboardEntriesResponse>
    {
        public GetLeaderboardEntriesRequest() : base(".GetLeaderboardEntriesRequest") { }

        public GetLeaderboardEntriesRequest SetLeaderboards(List<string> leaderboards) { return Set("leaderboards", leaderboards); }

        public GetLeaderboardEntriesRequest SetPlayer(string player) { return Set("player", player); }
    }
}
