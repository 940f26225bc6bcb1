/*
 * Serves data files straight from the resource manager: WhenReady completes at once, and
 * GetDataFile passes a TextAsset's text to the callback synchronously.
 */
using System;
using UniRx;
using Zenject;

public class StaticDataFileManager : IDataFileManager
{
    [Inject]
    IResourceManager ResourceManager { get; set; }

    public IObservable<Unit> WhenReady()
    {
        return Observable.ReturnUnit();
    }

    public string ManifestShortCode
    {
        get { return string.Empty; }
    }

    public void GetDataFile(string filePath, Action<string> callback)
    {
        callback(((UnityEngine.TextAsset)ResourceManager.LoadAsset(filePath)).text);
    }
}
