/*
 * Pulls the AssetBundle out of a finished UnityWebRequest whose download handler is a
 * DownloadHandlerAssetBundle, using the static GetContent.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Scripting;
public class DiDownloadHandlerAssetBundle : IDownloadHandlerAssetBundle
{
    public DiDownloadHandlerAssetBundle()
    {
    }
    public AssetBundle GetContent(UnityWebRequest www)
    {
        return DownloadHandlerAssetBundle.GetContent(www);
    }
}
