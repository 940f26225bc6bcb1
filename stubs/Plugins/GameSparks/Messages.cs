// Stand-in for the GameSparks SDK's messages (GameSparks.Api.Messages) that the game listens to, each with its static
// Listener. The stand-in server sends MatchNotFoundMessage and, on a join to a pending match, MatchFoundMessage; the
// real-time stand-in sends the battle log as a ScriptMessage; SessionTerminatedMessage never comes.
using System;
using System.Collections.Generic;
using GameSparks.Core;

namespace GameSparks.Api.Messages
{
    public class ScriptMessage
    {
        internal ScriptMessage(string extCode, GSData data)
        {
            ExtCode = extCode;
            Data = data;
        }

        public static Action<ScriptMessage> Listener { get; set; }

        public string ExtCode { get; private set; }

        public GSData Data { get; private set; }
    }

    public class SessionTerminatedMessage
    {
        public static Action<SessionTerminatedMessage> Listener { get; set; }
    }

    public class MatchFoundMessage
    {
        public class _Participant
        {
            internal _Participant(string displayName, string id, int? peerId)
            {
                DisplayName = displayName;
                Id = id;
                PeerId = peerId;
            }

            public string DisplayName { get; private set; }

            public string Id { get; private set; }

            public int? PeerId { get; private set; }
        }

        internal MatchFoundMessage(IEnumerable<_Participant> participants, GSData scriptData)
        {
            Participants = participants;
            ScriptData = scriptData;
        }

        public static Action<MatchFoundMessage> Listener { get; set; }

        public IEnumerable<_Participant> Participants { get; private set; }

        public GSData ScriptData { get; private set; }
    }

    public class MatchNotFoundMessage
    {
        public static Action<MatchNotFoundMessage> Listener { get; set; }
    }
}
