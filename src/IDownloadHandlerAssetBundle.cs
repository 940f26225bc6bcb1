using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Reads an AssetBundle from a UnityWebRequest, as an instance form of the asset bundle download
/// handler's GetContent.
/// </summary>
public interface IDownloadHandlerAssetBundle
{
	AssetBundle GetContent(UnityWebRequest www);
}
