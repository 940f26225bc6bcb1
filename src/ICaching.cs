/*
 * Exposes cache clearing, version checks by url and hash, and cache flags.
 */
using UnityEngine;

public interface ICaching {
bool CleanCache();
bool IsVersionCached(string url, Hash128 hash);
bool MarkAsUsed(string url, Hash128 hash);
bool compressionEnabled { get; set; }
bool ready { get; }
}
