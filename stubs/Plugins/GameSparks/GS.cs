// Stand-in for the GameSparks SDK's GS and IGSPlatform (GameSparks.Core): the client side of the connection to the
// stand-in server. GS is available once a GameSparksUnity component has started, and until Disconnect (or that
// component's end); Reconnect and Reset make it available again. It is authenticated only from the moment a device
// authentication succeeds in this run, and not after Disconnect or Reset. Replies come on a later frame of the main
// loop, as network replies do; a reply still on its way when the connection ends (Disconnect, Reset) never comes.
// With no network (Application.internetReachability) it is not available: a request waits, and goes to the server if
// the network is back within the request timeout (5 s), else fails with the SDK's timeout error.
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace GameSparks.Core
{
    public interface IGSPlatform
    {
        string ApiKey { get; }

        string ApiStage { get; }
    }

    public class GSInstance
    {
        public IGSPlatform GSPlatform { get; internal set; }
    }

    public static class GS
    {
        static readonly GSInstance _instance = new GSInstance();
        static int _connection;
        static bool _available;
        const float kRequestTimeoutSeconds = 5;

        static bool Offline
        {
            get { return Application.internetReachability == NetworkReachability.NotReachable; }
        }

        public static GSInstance Instance
        {
            get { return _instance; }
        }

        public static bool Available
        {
            get { return _available && !Offline; }
            private set { _available = value; }
        }

        public static bool Authenticated { get; private set; }

        public static void Disconnect()
        {
            _connection++;
            Available = false;
            Authenticated = false;
            StandInServer.EndSession();
        }

        public static void Reconnect()
        {
            Available = _instance.GSPlatform != null;
        }

        public static void Reset()
        {
            Disconnect();
            Reconnect();
        }

        internal static void Initialise(IGSPlatform platform)
        {
            _instance.GSPlatform = platform;
            Available = true;
        }

        internal static void Send(IDictionary<string, object> request, Action<GSData> onResponse)
        {
            if (Offline)
            {
                var sent = Time.realtimeSinceStartup;
                var held = _connection;
                Observable.EveryUpdate().First(_ => !Offline || Time.realtimeSinceStartup > sent + kRequestTimeoutSeconds).Subscribe(_ =>
                {
                    if (held != _connection)
                    {
                        return;
                    }
                    if (Offline)
                    {
                        onResponse(new GSData(new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "error", "timeout" } } } }));
                        return;
                    }
                    Send(request, onResponse);
                });
                return;
            }
            var reply = StandInServer.Answer(request);
            var connection = _connection;
            MainThreadDispatcher.Post(_ =>
            {
                if (connection != _connection)
                {
                    return;
                }
                if ((string)request["@class"] == ".DeviceAuthenticationRequest" && !reply.ContainsKey("error"))
                {
                    Authenticated = true;
                }
                onResponse(new GSData(reply));
            }, null);
        }
    }
}
