using UnityEngine;

/// <summary>
/// Mirrors the static members of UnityEngine.WWW: URL escaping and cached downloads.
/// </summary>
public interface IWWW {
    string EscapeURL (string s);
    string EscapeURL (string s, System.Text.Encoding e);
    string UnEscapeURL (string s);
    string UnEscapeURL (string s, System.Text.Encoding e);
    WWW LoadFromCacheOrDownload (string url, int version);
    WWW LoadFromCacheOrDownload (string url, int version, uint crc);
    WWW LoadFromCacheOrDownload (string url, UnityEngine.Hash128 hash);
    WWW LoadFromCacheOrDownload (string url, UnityEngine.Hash128 hash, uint crc);
}
