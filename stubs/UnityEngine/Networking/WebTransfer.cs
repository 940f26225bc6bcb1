// Stand-in plumbing for Unity's WWW and UnityWebRequest (Unity is not on these machines): one transfer on a
// background thread, read by the main loop through `done`. file:// is read from disk. Only this machine is reached: a
// host named by the code is served from the folder UnityEngine.StandIn.WebHosts.Map gives it, a host with no entry fails
// as an unresolved host does in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace UnityEngine.StandIn
{
    public static class WebHosts
    {
        // host name -> a local folder (the url's path is read from it).
        public static readonly Dictionary<string, string> Map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }
}

namespace UnityEngine.Networking
{
    internal sealed class WebTransfer
    {
        volatile bool m_Done;
        public string networkError;
        public long responseCode;
        public string reason;
        public byte[] data;
        public readonly Dictionary<string, string> responseHeaders = new Dictionary<string, string>();

        public bool done { get { return m_Done; } }

        public WebTransfer(string url, string method, byte[] body, Dictionary<string, string> headers)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try { Run(url); }
                catch (Exception e) { networkError = e.Message; }
                m_Done = true;
            });
        }

        public string HttpError(string prefix)
        {
            if (networkError != null) return networkError;
            return responseCode >= 400 ? prefix + responseCode + " " + reason : null;
        }

        public string text
        {
            get
            {
                if (data == null) return null;
                int bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, bom, data.Length - bom);
            }
        }

        void Run(string url)
        {
            var uri = new Uri(url);
            if (uri.IsFile) { ReadFile(uri.LocalPath, false); return; }
            string target;
            if (!StandIn.WebHosts.Map.TryGetValue(uri.Host, out target)) { networkError = "Cannot resolve destination host"; return; }
            ReadFile(Path.Combine(target, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/')), true);
        }

        void ReadFile(string path, bool asServer)
        {
            if (File.Exists(path))
            {
                data = File.ReadAllBytes(path);
                if (asServer) { responseCode = 200; reason = "OK"; }
            }
            else if (asServer) { responseCode = 404; reason = "Not Found"; data = new byte[0]; }
            else networkError = "Cannot connect to destination host";
        }
    }
}
