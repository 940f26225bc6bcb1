// Stand-in for Unity's UnityEngine.WWW (Unity 2017 shape; Unity is not on these machines): the request starts
// when it is made and runs as WebTransfer says; errors read as Unity's ("404 Not Found").
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly WebTransfer transfer;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            // The method, body and headers are handed to the transfer, but it reads only the url,
            // so a POST or a form reads the same local file a GET would; Unity sends the method,
            // body and headers to the server.
            transfer = new WebTransfer(url, postData == null ? "GET" : "POST", postData, headers);
        }

        public bool isDone { get { return transfer.done; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { return isDone ? transfer.HttpError("") : null; } }
        public byte[] bytes { get { return isDone ? transfer.data ?? new byte[0] : new byte[0]; } }
        public string text { get { return isDone ? transfer.text ?? "" : ""; } }
        public Dictionary<string, string> responseHeaders { get { return isDone ? transfer.responseHeaders : new Dictionary<string, string>(); } }
        /// <summary>
        /// The downloaded bytes are never decoded: each read gives a fresh 8 by 8 texture, where
        /// Unity builds the texture from the downloaded image.
        /// </summary>
        public Texture2D texture { get { return new Texture2D(8, 8); } }
        public AssetBundle assetBundle { get { return null; } }

        public void LoadImageIntoTexture(Texture2D texture) { }
        public void Dispose() { }

        /// <summary>
        /// Version, hash and crc are ignored and nothing is cached, so each call is a plain new
        /// request, unlike Unity, which can serve a cached copy.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url); }
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc) { return new WWW(url); }

        const string Forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";

        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }

        public static string EscapeURL(string s, Encoding e)
        {
            var sb = new StringBuilder();
            foreach (var b in e.GetBytes(s))
            {
                if (b == ' ') sb.Append('+');
                else if (b < 32 || b > 126 || Forbidden.IndexOf((char)b) >= 0) sb.Append('%').Append(b.ToString("X2"));
                else sb.Append((char)b);
            }
            return sb.ToString();
        }

        public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }

        public static string UnEscapeURL(string s, Encoding e)
        {
            var bytes = new List<byte>();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '+') bytes.Add((byte)' ');
                else if (s[i] == '%' && i + 2 < s.Length) { bytes.Add(Convert.ToByte(s.Substring(i + 1, 2), 16)); i += 2; }
                else bytes.AddRange(e.GetBytes(s[i].ToString()));
            }
            return e.GetString(bytes.ToArray());
        }
    }

    public class WWWForm
    {
        readonly StringBuilder fields = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (fields.Length > 0) fields.Append('&');
            fields.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value ?? ""));
        }

        public byte[] data { get { return Encoding.UTF8.GetBytes(fields.ToString()); } }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }
}
