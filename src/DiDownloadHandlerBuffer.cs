/*
 * Returns the downloaded bytes of a finished UnityWebRequest as text, using
 * DownloadHandlerBuffer.GetContent.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Scripting;
public class DiDownloadHandlerBuffer : IDownloadHandlerBuffer
{
    public DiDownloadHandlerBuffer()
    {
    }
    public string GetContent(UnityWebRequest www)
    {
        return DownloadHandlerBuffer.GetContent(www);
    }
}
