// Stand-in plumbing for Unity's WWW and UnityWebRequest (Unity is not on these machines): one transfer on a
// background thread, read by the main loop through `done`. http(s) goes through .NET, file:// is read from disk.
// Only this machine is reached: a host named by the code goes where UnityEngine.StandIn.WebHosts.Map sends it,
// a host with no entry fails as an unresolved host does in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine.StandIn
{
    public static class WebHosts
    {
        // host name -> a local folder (the url's path is read from it) or "127.0.0.1:port" (sent there over plain http).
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
                try { Run(url, method, body, headers); }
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

        void Run(string url, string method, byte[] body, Dictionary<string, string> headers)
        {
            var uri = new Uri(url);
            if (uri.IsFile) { ReadFile(uri.LocalPath, false); return; }
            string target;
            if (!uri.IsLoopback)
            {
                if (!StandIn.WebHosts.Map.TryGetValue(uri.Host, out target)) { networkError = "Cannot resolve destination host"; return; }
                if (target.IndexOfAny(new[] { '/', '\\' }) >= 0 || target.IndexOf(':') < 0)
                {
                    ReadFile(Path.Combine(target, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/')), true);
                    return;
                }
                uri = new Uri("http://" + target + uri.PathAndQuery);
            }
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.Proxy = null;
            request.Method = method;
            if (headers != null)
                foreach (var h in headers)
                {
                    if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) request.ContentType = h.Value;
                    else if (string.Equals(h.Key, "User-Agent", StringComparison.OrdinalIgnoreCase)) request.UserAgent = h.Value;
                    else if (string.Equals(h.Key, "Accept", StringComparison.OrdinalIgnoreCase)) request.Accept = h.Value;
                    else request.Headers[h.Key] = h.Value;
                }
            if (body != null)
            {
                if (request.ContentType == null) request.ContentType = "application/x-www-form-urlencoded";
                using (var s = request.GetRequestStream()) s.Write(body, 0, body.Length);
            }
            HttpWebResponse response;
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException e)
            {
                response = e.Response as HttpWebResponse;
                if (response == null)
                {
                    networkError = e.Status == WebExceptionStatus.NameResolutionFailure ? "Cannot resolve destination host"
                        : e.Status == WebExceptionStatus.TrustFailure || e.Status == WebExceptionStatus.SecureChannelFailure ? "Unable to complete SSL connection"
                        : "Cannot connect to destination host";
                    return;
                }
            }
            using (response)
            {
                responseCode = (long)response.StatusCode;
                reason = response.StatusDescription;
                foreach (string key in response.Headers.AllKeys) responseHeaders[key] = response.Headers[key];
                using (var stream = response.GetResponseStream())
                using (var memory = new MemoryStream())
                {
                    var buffer = new byte[16384];
                    int n;
                    while ((n = stream.Read(buffer, 0, buffer.Length)) > 0) memory.Write(buffer, 0, n);
                    data = memory.ToArray();
                }
            }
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
