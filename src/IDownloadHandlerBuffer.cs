using UnityEngine.Networking;

/// <summary>
/// Reads the downloaded text of a UnityWebRequest, as an instance form of the buffer download
/// handler's GetContent.
/// </summary>
public interface IDownloadHandlerBuffer
{
	string GetContent(UnityWebRequest www);
}
