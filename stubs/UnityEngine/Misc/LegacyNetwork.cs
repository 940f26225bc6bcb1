// Stand-in for Unity's legacy networking UnityEngine.MasterServer and HostData (Unity is not on these machines): the master
// server lists no hosts.
namespace UnityEngine
{
    public sealed class HostData { }

    public sealed class MasterServer
    {
        public static string ipAddress { get; set; }
        public static int port { get; set; } = 23466;
        public static int updateRate { get; set; } = 60;
        public static bool dedicatedServer { get; set; }

        public static void RequestHostList(string gameTypeName) { }
        public static HostData[] PollHostList() { return new HostData[0]; }
        public static void RegisterHost(string gameTypeName, string gameName) { }
        public static void RegisterHost(string gameTypeName, string gameName, string comment) { }
        public static void UnregisterHost() { }
        public static void ClearHostList() { }
    }
}
