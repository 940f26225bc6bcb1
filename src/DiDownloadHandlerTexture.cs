/*
 * Returns the Texture2D decoded from a finished UnityWebRequest's DownloadHandlerTexture, using
 * its static GetContent.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Scripting;
public class DiDownloadHandlerTexture : IDownloadHandlerTexture
{
    public DiDownloadHandlerTexture()
    {
    }
    public Texture2D GetContent(UnityWebRequest www)
    {
        return DownloadHandlerTexture.GetContent(www);
    }
}
