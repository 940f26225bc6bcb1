// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest and its download handlers (Unity is not on these
// machines): Send() starts the transfer (see WebTransfer); errors read as Unity's ("HTTP/1.1 404 Not Found").
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        readonly string url;
        readonly string method;
        readonly byte[] body;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        WebTransfer transfer;

        internal UnityWebRequest(string url, string method, byte[] body, DownloadHandler downloadHandler)
        {
            this.url = url;
            this.method = method;
            this.body = body;
            this.downloadHandler = downloadHandler;
        }

        public DownloadHandler downloadHandler { get; private set; }
        public string error { get { return transfer != null && transfer.done ? transfer.HttpError("HTTP/1.1 ") : null; } }

        /// <summary>
        /// Each call starts a new transfer and points the download handler at it, while Unity
        /// throws InvalidOperationException when a request is sent a second time.
        /// </summary>
        public AsyncOperation Send()
        {
            transfer = new WebTransfer(url, method, body, headers);
            if (downloadHandler != null) downloadHandler.transfer = transfer;
            return new WebRequestOperation(transfer);
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET", null, new DownloadHandlerBuffer()); }
        public static UnityWebRequest Delete(string uri) { return new UnityWebRequest(uri, "DELETE", null, null); }
        public static UnityWebRequest Head(string uri) { return new UnityWebRequest(uri, "HEAD", null, null); }
        public static UnityWebRequest GetAssetBundle(string uri) { return GetAssetBundle(uri, 0u); }
        /// <summary>
        /// The crc, version and hash are dropped, so no checksum check or cache lookup happens,
        /// unlike Unity, which uses them for both.
        /// </summary>
        public static UnityWebRequest GetAssetBundle(string uri, uint crc) { return new UnityWebRequest(uri, "GET", null, new DownloadHandlerAssetBundle()); }
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) { return GetAssetBundle(uri, crc); }
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc) { return GetAssetBundle(uri, crc); }
        public static UnityWebRequest Put(string uri, byte[] bodyData) { return new UnityWebRequest(uri, "PUT", bodyData, new DownloadHandlerBuffer()); }
        public static UnityWebRequest Put(string uri, string bodyData) { return Put(uri, Encoding.UTF8.GetBytes(bodyData)); }

        public static UnityWebRequest Post(string uri, string postData)
        {
            return new UnityWebRequest(uri, "POST", Encoding.UTF8.GetBytes(WWW.EscapeURL(postData)), new DownloadHandlerBuffer());
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var request = new UnityWebRequest(uri, "POST", formData.data, new DownloadHandlerBuffer());
            foreach (var h in formData.headers) request.headers[h.Key] = h.Value;
            return request;
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            return new UnityWebRequest(uri, "POST", SerializeSimpleForm(formFields), new DownloadHandlerBuffer());
        }

        public static byte[] GenerateBoundary()
        {
            const string chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
            var random = new System.Random();
            var boundary = new byte[40];
            for (int i = 0; i < boundary.Length; i++) boundary[i] = (byte)chars[random.Next(chars.Length)];
            return boundary;
        }

        public static byte[] SerializeSimpleForm(Dictionary<string, string> formFields)
        {
            var form = new WWWForm();
            foreach (var f in formFields) form.AddField(f.Key, f.Value);
            return form.data;
        }
    }

    sealed class WebRequestOperation : AsyncOperation
    {
        readonly WebTransfer transfer;

        internal WebRequestOperation(WebTransfer transfer) : base((Action)null) { this.transfer = transfer; }

        internal override bool Waiting { get { return !transfer.done; } }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return GetTexture(uri, false); }
        public static UnityWebRequest GetTexture(string uri, bool nonReadable) { return new UnityWebRequest(uri, "GET", null, new DownloadHandlerTexture()); }
    }

    public abstract class DownloadHandler
    {
        internal WebTransfer transfer;

        public bool isDone { get { return transfer != null && transfer.done; } }
        public byte[] data { get { return isDone ? transfer.data : null; } }
        public string text { get { return isDone ? transfer.text : null; } }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public static string GetContent(UnityWebRequest www) { return www.downloadHandler.text; }
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        /// <summary>
        /// Always a blank 8 by 8 texture, whatever was downloaded, while Unity decodes the received
        /// image.
        /// </summary>
        public static Texture2D GetContent(UnityWebRequest www) { return new Texture2D(8, 8); }
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        /// <summary>
        /// Always null here, while Unity gives the bundle loaded from the downloaded data.
        /// </summary>
        public static AssetBundle GetContent(UnityWebRequest www) { return null; }
    }
}
