// Stand-in for the GameSparks real-time SDK (GameSparksRTUnity, GameSparks.RT's GameSparksRT, RTData, RTPacket), with
// the payload keys this project uses. A real-time session never connects: Configure and Connect do nothing, so no
// peer joins, the session is never ready and no packet arrives; there is no peer id, no active peer, and data sent
// goes nowhere.
using System;
using System.Collections.Generic;
using GameSparks.Api.Messages;
using GameSparks.RT;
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
        public int OpCode { get; private set; }

        public RTData Data { get; private set; }
    }
}

public class GameSparksRTUnity : MonoBehaviour
{
    public static GameSparksRTUnity Instance { get; private set; }

    public int? PeerId
    {
        get { return null; }
    }

    public List<int> ActivePeers
    {
        get { return new List<int>(); }
    }

    void Awake()
    {
        Instance = this;
    }

    public void Configure(MatchFoundMessage message, Action<int> onPlayerConnect, Action<int> onPlayerDisconnect, Action<bool> onReady, Action<RTPacket> onPacket)
    {
    }

    public void Connect()
    {
    }

    public void Disconnect()
    {
    }

    public void SendData(int opCode, GameSparksRT.DeliveryIntent intent, RTData data, params int[] targetPlayers)
    {
    }
}
