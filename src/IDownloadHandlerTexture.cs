using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Reads a Texture2D from a UnityWebRequest, as an instance form of the texture download handler's
/// GetContent.
/// </summary>
public interface IDownloadHandlerTexture
{
	Texture2D GetContent(UnityWebRequest www);
}
