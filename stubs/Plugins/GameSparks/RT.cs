// Stand-in for the GameSparks real-time SDK (GameSparksRTUnity, GameSparks.RT's GameSparksRT, RTData, RTPacket), with
// the payload keys this project uses, and for the game's real-time server, which is not rebuilt.
// - A session is the one a MatchFoundMessage of the stand-in server names (a spectator's join to a pending match):
//   Connect connects every participant's peer and then the local peer, numbered after them, and reports ready on a
//   later frame. Asked for the log (op code 7), it sends the recorded battle log
//   (Assets/Resources/StandInServer/BattleLog.json) as the ScriptMessage BattleLogMessage ({"batch": [packet...]}) and
//   then the milliseconds from the recorded countdown to the log's end (op code 32). Other data sent goes nowhere.
// - With no session (a single-player match, whose loopback hands it each packet) it records: from the stage
//   SceneLoaded to two seconds past StartCountdown, each packet as the log's {SenderId, Data, OpCode, Code}, a stage
//   once for each of the match's two peers (the host plays the AI's side, and the log counts a stage once a peer), and
//   then writes them with that span to persistentDataPath/StandInServer/BattleLog.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameSparks.Api.Messages;
using GameSparks.Core;
using GameSparks.RT;
using Newtonsoft.Json.Linq;
using UniRx;
using UnityEngine;

namespace GameSparks.RT
{
    public class GameSparksRT
    {
        public enum DeliveryIntent
        {
            RELIABLE
        }
    }

    public class RTData : IDisposable
    {
        public static class Key
        {
            public const uint PayloadData = 1;
            public const uint PayloadExtraData = 2;
        }

        readonly Dictionary<uint, object> _values = new Dictionary<uint, object>();

        public static RTData Get()
        {
            return new RTData();
        }

        public RTData SetString(uint index, string value)
        {
            _values[index] = value;
            return this;
        }

        public RTData SetInt(uint index, int value)
        {
            _values[index] = value;
            return this;
        }

        public string GetString(uint index)
        {
            object value;
            return _values.TryGetValue(index, out value) ? value as string : null;
        }

        public int? GetInt(uint index)
        {
            object value;
            return _values.TryGetValue(index, out value) ? value as int? : null;
        }

        public void Dispose()
        {
        }
    }

    public class RTPacket
    {
        internal RTPacket(int opCode, RTData data)
        {
            OpCode = opCode;
            Data = data;
        }

        public int OpCode { get; private set; }

        public RTData Data { get; private set; }
    }
}

public class GameSparksRTUnity : MonoBehaviour
{
    const int kMatchSync = 3;
    const int kGetLog = 7;
    const int kDeltaTime = 32;
    const float kOpeningSeconds = 2;

    MatchFoundMessage _match;
    Action<int> _onPlayerConnect;
    Action<bool> _onReady;
    Action<RTPacket> _onPacket;
    bool _connected;
    JArray _recording;
    float _countdownAt;

    public static GameSparksRTUnity Instance { get; private set; }

    public int? PeerId
    {
        get { return _connected ? ActivePeers.Last() : (int?)null; }
    }

    public List<int> ActivePeers
    {
        get
        {
            var peers = _connected ? _match.Participants.Select(p => p.PeerId.Value).ToList() : new List<int>();
            if (_connected)
            {
                peers.Add(peers.Max() + 1);
            }
            return peers;
        }
    }

    void Awake()
    {
        Instance = this;
    }

    public void Configure(MatchFoundMessage message, Action<int> onPlayerConnect, Action<int> onPlayerDisconnect, Action<bool> onReady, Action<RTPacket> onPacket)
    {
        _match = message;
        _onPlayerConnect = onPlayerConnect;
        _onReady = onReady;
        _onPacket = onPacket;
    }

    public void Connect()
    {
        var match = _match;
        MainThreadDispatcher.Post(_ =>
        {
            if (match == null || match != _match)
            {
                return;
            }
            _connected = true;
            ActivePeers.ForEach(peer => _onPlayerConnect(peer));
            _onReady(true);
        }, null);
    }

    public void Disconnect()
    {
        _match = null;
        _connected = false;
    }

    public void SendData(int opCode, GameSparksRT.DeliveryIntent intent, RTData data, params int[] targetPlayers)
    {
        if (_connected && opCode == kGetLog)
        {
            MainThreadDispatcher.Post(_ => SendLog(), null);
        }
        else if (_match == null)
        {
            Record(opCode, data);
        }
    }

    void SendLog()
    {
        var log = JObject.Parse(File.ReadAllText(Path.Combine(Path.Combine(UnityEngine.StandIn.Player.ResourcesRoot, "StandInServer"), "BattleLog.json")));
        if (ScriptMessage.Listener != null)
        {
            ScriptMessage.Listener(new ScriptMessage("BattleLogMessage", new GSData((IDictionary<string, object>)GSData.FromToken(new JObject { { "batch", log["batch"] } }))));
        }
        _onPacket(new RTPacket(kDeltaTime, RTData.Get().SetString(RTData.Key.PayloadData, (string)log["deltaTime"])));
    }

    void Record(int opCode, RTData data)
    {
        var stage = opCode == kMatchSync ? data.GetString(RTData.Key.PayloadData) : null;
        if (stage == "SceneLoaded")
        {
            _recording = new JArray();
            _countdownAt = float.MaxValue;
        }
        if (_recording == null)
        {
            return;
        }
        foreach (var sender in stage == null ? new[] { 1 } : new[] { 1, 2 })
        {
            _recording.Add(new JObject { { "SenderId", sender.ToString() }, { "Data", data.GetString(RTData.Key.PayloadData) }, { "OpCode", opCode }, { "Code", data.GetInt(RTData.Key.PayloadExtraData) } });
        }
        if (stage == "StartCountdown")
        {
            _countdownAt = Time.time;
        }
        if (Time.time >= _countdownAt + kOpeningSeconds)
        {
            var file = Path.Combine(Path.Combine(Application.persistentDataPath, "StandInServer"), "BattleLog.json");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, new JObject { { "deltaTime", ((int)((Time.time - _countdownAt) * 1000)).ToString() }, { "batch", _recording } }.ToString());
            _recording = null;
        }
    }
}
