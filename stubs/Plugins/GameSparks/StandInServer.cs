// Stand-in for the game's GameSparks server, which is not rebuilt (this is no SDK class): it answers each request at
// once with the smallest well-formed reply whose fields the game reads, built from the request, and plays no game
// rules. GS delivers the replies on a later frame.
// - DeviceAuthenticationRequest: the player id is derived from the device id. A device first seen in this data folder
//   is a new player, named as the request names it ("?"), whose saved data is a copy of the JSON object in
//   Assets/Resources/StandInServer/NewPlayerSaveData.json (empty without that file). Each player is kept in
//   persistentDataPath/StandInServer/<player id>.json for later runs. Script data: RequiredVersion 0.0.0.
//   This starts the session; GS.Disconnect and GS.Reset end it. Every request but an authentication needs a session.
// - AuthenticationRequest (user name and password) and the Facebook and Google Play connects fail: no account has a
//   password, no one is signed in to those services. A Google Play purchase is never verified.
// - AccountDetailsRequest: the player's id and name, and the country in the player's stored "country" (US without it).
//   ChangeUserDetailsRequest stores the display name.
// - GetDownloadableRequest: a file:// url to Assets/Resources/DataFiles/<short code>.
// - MatchmakingRequest is accepted but no opponent is ever found: MatchNotFoundMessage comes 10 s later, unless another
//   matchmaking request (such as a cancel) or a join comes first. No pending match is open to find.
// - The live matches are Assets/Resources/StandInServer/PendingMatches.json ({"<player id>": pending match}): the
//   server holds one for each player named there, PendingMatchManager_GetPendingMatch gives the asked player's (null
//   without one), and OnlineStatusManager_GetUsersOnlineStatus reports InBattle the players it holds one for.
//   JoinPendingMatchRequest for such a match's MatchId succeeds and is followed by its MatchFoundMessage: its user's and
//   opponent's names and decks (MatchPlayers.json) as peers 1 and 2, for the real-time stand-in (RT.cs) to connect.
// - LogEventRequest, event key controller_method: scriptData.Response is the JSON object in
//   Assets/Resources/StandInServer/<event key>.json if there is one (of QuestManager_CompleteQuest's rewards, only the
//   completed quest's), else the reply below, else {}.
//   SaveData_GetSaveData gives the player's saved data and SaveData_CheatDeleteProfile forgets the player;
//   StoreManager_SetPendingPackId stores packId, which StoreManager_GetPendingPackId gives back;
//   TutorialStepManager_SetCurrentStep stores the step in the saved TutorialStepManagerData, which
//   TutorialStepManager_CheatRestartTutorial removes;
//   ServerTimeManager_GetServerTime gives this machine's UTC time in milliseconds since 1970;
//   CurrencyManager_GetSplitClientData gives the saved CurrencyManagerData's balances as free, and nothing paid.
// - The inbox, the contest and the league are the player's own copies of Inbox.json ({"<message type>": [message...]}),
//   Contest.json and League.json in Assets/Resources/StandInServer/, made on first ask and kept with the player:
//   InboxManager_GetMessages gives the asked type's messages from startIndex to endIndex, MarkViewedMessages marks
//   that type's messages read, UpdateInbox counts the unread ones of each type, ObtainReward removes the message;
//   ContestManager_FindAvailableEvent and LeaguesManager_GetLeagueData give the copy, which
//   ContestManager_StartParticipatingInEvent and LeaguesManager_StartParticipatingInLeague mark IsParticipating;
//   while the inbox holds the reward under its id, FindAvailableEvent gives instead EndedContest.json, a contest the
//   player took part in that has ended.
//   ContestManager_GetContestLeaderboard and LeaguesManager_GetLeagueLeaderboard give the rows of Rankings.json from
//   startIndex to endIndex; a page from past the end is null, which the game's lists take as the end.
//   LeaderboardDataRequest and AroundMeLeaderboardRequest give Leaderboard.json's rows.
// - StandInServerLog.Requests keeps the requests of the session since its device authentication, for tests to read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using GameSparks.Api.Messages;
using Newtonsoft.Json.Linq;
using UniRx;
using UnityEngine;

namespace GameSparks.Core
{
    static class StandInServer
    {
        static readonly Dictionary<string, string> kEventReplies = new Dictionary<string, string>
        {
            { "AccountStatusManager_CheckBanned", "{'banned':false}" },
            { "VersionManager_UpdateManifestShortCode", "{'shortCode':'DataFileManagerManifest.json'}" },
            { "LockedChestManager_StartUnlocking", "{'ChestUnlockTime':0}" },
            { "LeaguesManager_IsPlayerInLeague", "{'isInLeague':false}" },
            { "LeaguesManager_GetDetailsData", "{'result':[]}" },
            { "LeaguesDecksManager_GetBattleDeckForPlayer", "{'result':null}" },
            { "ContestManager_IsParticipating", "{'result':false}" },
        };

        static string _userId;
        static JObject _player;
        static IDisposable _matchmaking;

        internal static void EndSession()
        {
            _userId = null;
        }

        internal static IDictionary<string, object> Answer(IDictionary<string, object> request)
        {
            StandInServerLog.Requests.Add(new Dictionary<string, object>(request));
            switch ((string)request["@class"])
            {
                case ".DeviceAuthenticationRequest":
                    return AuthenticateDevice(request);
                case ".AuthenticationRequest":
                    return Error("DETAILS", "UNRECOGNISED");
                case ".FacebookConnectRequest":
                case ".GooglePlayConnectRequest":
                    return Error("authentication", "NOTAUTHENTICATED");
            }
            if (_userId == null)
            {
                return Error("authentication", "NOTAUTHORIZED");
            }
            switch ((string)request["@class"])
            {
                case ".LogEventRequest":
                    return Reply(new JObject { { "scriptData", new JObject { { "Response", LogEvent((string)request["eventKey"], request) } } } });
                case ".AccountDetailsRequest":
                    return Reply(new JObject
                    {
                        { "userId", _userId },
                        { "displayName", _player["displayName"] },
                        { "location", new JObject { { "country", (string)_player["country"] ?? "US" } } }
                    });
                case ".ChangeUserDetailsRequest":
                    if (request.ContainsKey("displayName"))
                    {
                        _player["displayName"] = (string)request["displayName"];
                        SavePlayer();
                    }
                    return Reply(new JObject());
                case ".GetDownloadableRequest":
                    var shortCode = (string)request["shortCode"];
                    var file = Path.Combine(Path.Combine(UnityEngine.StandIn.Player.ResourcesRoot, "DataFiles"), shortCode);
                    return Reply(new JObject { { "shortCode", shortCode }, { "url", "file://" + file } });
                case ".MatchmakingRequest":
                    Matchmake(request);
                    return Reply(new JObject());
                case ".FindPendingMatchesRequest":
                    return Reply(new JObject { { "pendingMatches", new JArray() } });
                case ".JoinPendingMatchRequest":
                    return JoinPendingMatch((string)request["pendingMatchId"]);
                case ".LeaderboardDataRequest":
                case ".AroundMeLeaderboardRequest":
                    return Reply(new JObject { { "data", Data("Leaderboard") } });
                case ".GetLeaderboardEntriesRequest":
                    var entries = new JObject();
                    foreach (var leaderboard in (IEnumerable<string>)request["leaderboards"])
                    {
                        entries[leaderboard] = new JObject();
                    }
                    return Reply(entries);
                case ".GooglePlayBuyGoodsRequest":
                    return Error("verificationError", "1");
                default:
                    return Reply(new JObject());
            }
        }

        static IDictionary<string, object> AuthenticateDevice(IDictionary<string, object> request)
        {
            StandInServerLog.Requests.RemoveRange(0, StandInServerLog.Requests.Count - 1);
            object deviceId;
            request.TryGetValue("deviceId", out deviceId);
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes((string)deviceId ?? string.Empty));
                _userId = BitConverter.ToString(hash).Replace("-", string.Empty).Substring(0, 24).ToLowerInvariant();
            }

            var newPlayer = !File.Exists(PlayerFile());
            if (newPlayer)
            {
                var template = Path.Combine(Path.Combine(UnityEngine.StandIn.Player.ResourcesRoot, "StandInServer"), "NewPlayerSaveData.json");
                object displayName;
                request.TryGetValue("displayName", out displayName);
                _player = new JObject
                {
                    { "displayName", (string)displayName },
                    { "saveData", File.Exists(template) ? JObject.Parse(File.ReadAllText(template)) : new JObject() }
                };
                SavePlayer();
            }
            else
            {
                _player = JObject.Parse(File.ReadAllText(PlayerFile()));
            }

            return Reply(new JObject
            {
                { "userId", _userId },
                { "displayName", _player["displayName"] },
                { "newPlayer", newPlayer },
                { "scriptData", new JObject { { "RequiredVersion", new JObject { { "version", "0.0.0" } } } } }
            });
        }

        static JObject LogEvent(string eventKey, IDictionary<string, object> request)
        {
            var file = Path.Combine(Path.Combine(UnityEngine.StandIn.Player.ResourcesRoot, "StandInServer"), eventKey + ".json");
            if (File.Exists(file))
            {
                var fixedReply = JObject.Parse(File.ReadAllText(file));
                if (eventKey == "QuestManager_CompleteQuest")
                {
                    var questId = (string)request["questId"];
                    fixedReply["rewards"] = new JObject { { questId, fixedReply["rewards"][questId] } };
                }
                if (eventKey == "OnlineStatusManager_GetUsersOnlineStatus")
                {
                    var pendingMatches = Data("PendingMatches");
                    foreach (var status in fixedReply["result"].Where(status => pendingMatches[(string)status["Id"]] != null))
                    {
                        status["OnlineStatus"] = "InBattle";
                    }
                }
                return fixedReply;
            }
            switch (eventKey)
            {
                case "SaveData_GetSaveData":
                    return (JObject)_player["saveData"];
                case "SaveData_CheatDeleteProfile":
                    File.Delete(PlayerFile());
                    return new JObject();
                case "StoreManager_SetPendingPackId":
                    _player["pendingPackId"] = (string)request["packId"];
                    SavePlayer();
                    return new JObject();
                case "TutorialStepManager_SetCurrentStep":
                    var tutorial = (JObject)_player["saveData"]["TutorialStepManagerData"] ?? new JObject();
                    tutorial["CurrentStep"] = (string)request["currentStep"];
                    tutorial["CurrentStepValue"] = Convert.ToInt32(request["currentStepValue"]);
                    _player["saveData"]["TutorialStepManagerData"] = tutorial;
                    SavePlayer();
                    return new JObject();
                case "TutorialStepManager_CheatRestartTutorial":
                    ((JObject)_player["saveData"]).Remove("TutorialStepManagerData");
                    SavePlayer();
                    return new JObject();
                case "StoreManager_GetPendingPackId":
                    return new JObject { { "PendingPackId", (string)_player["pendingPackId"] ?? string.Empty } };
                case "PendingMatchManager_GetPendingMatch":
                    return new JObject { { "result", Data("PendingMatches")[(string)request["userId"]] } };
                case "ServerTimeManager_GetServerTime":
                    return new JObject { { "ServerTime", (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds } };
                case "CurrencyManager_GetSplitClientData":
                    var balances = _player["saveData"]["CurrencyManagerData"] ?? new JObject();
                    return new JObject
                    {
                        { "HardCurrencyFree", (int?)balances["HardCurrency"] ?? 0 }, { "SoftCurrencyFree", (int?)balances["SoftCurrency"] ?? 0 },
                        { "HardCurrencyPaid", 0 }, { "SoftCurrencyPaid", 0 }
                    };
                case "InboxManager_GetMessages":
                    return new JObject { { "result", Range(Held("Inbox")[Convert.ToString(request["messageType"])], request) } };
                case "InboxManager_MarkViewedMessages":
                    foreach (var message in Held("Inbox")[Convert.ToString(request["messageType"])] ?? new JArray())
                    {
                        message["IsRead"] = true;
                    }
                    SavePlayer();
                    return new JObject { { "result", true } };
                case "InboxManager_UpdateInbox":
                    var inbox = Held("Inbox");
                    Func<string, int> unread = type => (inbox[type] ?? new JArray()).Count(message => !(bool)message["IsRead"]);
                    return new JObject { { "result", new JObject { { "RewardMessagesCount", unread("0") }, { "InfoMessagesCount", unread("2") } } } };
                case "InboxManager_ObtainReward":
                    foreach (var messages in Held("Inbox").Values())
                    {
                        messages.Where(message => (string)message["Id"] == (string)request["messageId"]).ToList().ForEach(message => message.Remove());
                    }
                    SavePlayer();
                    return new JObject { { "result", new JArray() } };
                case "ContestManager_FindAvailableEvent":
                    var ended = Data("EndedContest");
                    var unclaimed = (Held("Inbox")["0"] ?? new JArray()).Any(message => (string)message["Id"] == (string)ended["Id"]);
                    return new JObject { { "result", unclaimed ? ended : Held("Contest") } };
                case "LeaguesManager_GetLeagueData":
                    return new JObject { { "result", Held("League") } };
                case "ContestManager_StartParticipatingInEvent":
                    return Participate("Contest");
                case "LeaguesManager_StartParticipatingInLeague":
                    return Participate("League");
                case "ContestManager_GetContestLeaderboard":
                    return new JObject { { "result", Range(Data("Rankings"), request) } };
                case "LeaguesManager_GetLeagueLeaderboard":
                    return new JObject { { "leaderboard", Range(Data("Rankings"), request) } };
            }
            string reply;
            return kEventReplies.TryGetValue(eventKey, out reply) ? JObject.Parse(reply) : new JObject();
        }

        static JToken Data(string name)
        {
            return JToken.Parse(File.ReadAllText(Path.Combine(Path.Combine(UnityEngine.StandIn.Player.ResourcesRoot, "StandInServer"), name + ".json")));
        }

        static JToken Held(string name)
        {
            if (_player[name] == null)
            {
                _player[name] = Data(name);
                SavePlayer();
            }
            return _player[name];
        }

        static JObject Participate(string name)
        {
            Held(name)["IsParticipating"] = true;
            SavePlayer();
            return new JObject { { "result", true } };
        }

        static JArray Range(JToken rows, IDictionary<string, object> request)
        {
            var start = Convert.ToInt32(request["startIndex"]);
            if (rows == null || start >= rows.Count())
            {
                return null;
            }
            return new JArray(rows.Skip(start).Take(Convert.ToInt32(request["endIndex"]) - start));
        }

        static void Matchmake(IDictionary<string, object> request)
        {
            if (_matchmaking != null)
            {
                _matchmaking.Dispose();
                _matchmaking = null;
            }
            object action;
            if (request.TryGetValue("action", out action) && (string)action == "cancel")
            {
                return;
            }
            _matchmaking = Observable.Timer(TimeSpan.FromSeconds(10), Scheduler.MainThread).Subscribe(_ =>
            {
                if (MatchNotFoundMessage.Listener != null)
                {
                    MatchNotFoundMessage.Listener(new MatchNotFoundMessage());
                }
            });
        }

        static IDictionary<string, object> JoinPendingMatch(string matchId)
        {
            var match = Data("PendingMatches").Values().FirstOrDefault(held => (string)held["MatchId"] == matchId);
            if (match == null)
            {
                return Error("pendingMatchId", "NOT_FOUND");
            }
            if (_matchmaking != null)
            {
                _matchmaking.Dispose();
                _matchmaking = null;
            }
            var players = Data("MatchPlayers");
            var ids = new[] { (string)match["UserId"], (string)match["OpponentId"] };
            var found = new MatchFoundMessage(
                ids.Select((id, index) => new MatchFoundMessage._Participant((string)players[id]["displayName"], id, index + 1)).ToList(),
                new GSData((IDictionary<string, object>)GSData.FromToken(new JObject(ids.Select(id => new JProperty(id, players[id]["deck"]))))));
            // Sent after the join's reply, which GS delivers on the next frame.
            MainThreadDispatcher.Post(_ => MainThreadDispatcher.Post(__ =>
            {
                if (MatchFoundMessage.Listener != null)
                {
                    MatchFoundMessage.Listener(found);
                }
            }, null), null);
            return Reply(new JObject { { "pendingMatch", new JObject { { "id", matchId } } } });
        }

        static string PlayerFile()
        {
            return Path.Combine(Path.Combine(Application.persistentDataPath, "StandInServer"), _userId + ".json");
        }

        static void SavePlayer()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(PlayerFile()));
            File.WriteAllText(PlayerFile(), _player.ToString());
        }

        static IDictionary<string, object> Reply(JObject reply)
        {
            return (IDictionary<string, object>)GSData.FromToken(reply);
        }

        static IDictionary<string, object> Error(string name, string value)
        {
            return Reply(new JObject { { "error", new JObject { { name, value } } } });
        }
    }

    public static class StandInServerLog
    {
        public static readonly List<IDictionary<string, object>> Requests = new List<IDictionary<string, object>>();
    }
}
