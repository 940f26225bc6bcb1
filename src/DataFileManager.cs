/*
 * Loads a set of server-hosted text files once the GameSparks session is authenticated, then
 * serves them by resource path. It first asks the server for the latest manifest short code, then
 * fetches the manifest under that code, then fetches every file the manifest lists. Each file
 * comes from the local cache when present, or else is downloaded and written to the cache. All
 * texts land in _downloadedFiles. After the chain completes, cache files no longer referenced are
 * deleted and _updateComplete releases anyone waiting in WhenReady or GetDataFile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameSparks.Api.Requests;
using UniRx;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UnityEngine.Networking;
using System.IO;
using Zenject;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


public class DataFileManager : IDataFileManager
{
    public const string kDataFileFolder = "DataFiles";
    public const string kManifestResourcePath = "DataFiles/DataFileManagerManifest.json";
    public const string kLatestManifestDataFileShortCode = "LatestManifestShortCode";

    public const string kDataFilesKey = "DataFileManager.DataFiles";


    /// <summary>
    /// Set by UpdateManifestShortCode; names both the cached file and the server copy of the
    /// manifest.
    /// </summary>
    private string _latestManifestShortCode;

    /// <summary>
    /// Parsed lazily from the downloaded manifest text and then kept; it maps resource path to
    /// short code.
    /// </summary>
    private DataFileManagerManifest _validManifest;

    //Dictionary of (resourcePath, responseText)
    private readonly Dictionary<string, string> _downloadedFiles = new Dictionary<string, string>();

    /// <summary>
    /// Set only after the whole update and the cleanup finish; an error in the chain leaves it
    /// false.
    /// </summary>
    private bool _updateComplete;

    private CompositeDisposable _disposables = new CompositeDisposable();

	[Inject]
	IGameSparksManager GameSparksManager;

	[Inject]
	IUpdateManager UpdateManager;

	[Inject]
	IWebRequestManager WebRequestManager;

	[Inject]
	IPersistentDataManager PersistentDataManager;

	[Inject]
	IResourceManager ResourceManager;

	/// <summary>
	/// Swaps dots and both kinds of slash for underscores, e.g. "DataFiles/a.json" becomes
	/// "DataFiles_a_json".
	/// </summary>
	public static string ToSafeKey(string key)
	{
		return key.Replace('.', '_').Replace('/', '_').Replace('\\', '_');
	}

    /// <summary>
    /// A new GUID with hyphens swapped for underscores: 36 characters including four underscores.
    /// </summary>
    public static string GenerateShortCode()
    {
        return System.Guid.NewGuid().ToString().Replace('-', '_');
    }


    public IObservable<Unit> WhenReady()
    {
        return UpdateManager.WhenAsObservable(() => { return _updateComplete; });
    }

    public string ManifestShortCode { get { return _latestManifestShortCode; } }

	/// <summary>
	/// Waits until the update is done, then throws ArgumentException for a path that was not
	/// loaded, or else passes its text to callback.
	/// </summary>
	public void GetDataFile(string filePath, Action<string> callback)
	{
        UpdateManager.When(() => 
        {
            if (!_updateComplete)
            {
                return false;
            }

            if (!_downloadedFiles.ContainsKey(filePath)) {
				throw new ArgumentException("filePath [" + filePath + "] is not in the DataFile Manifest");
			}

			return true;
		}, () => 
		{
			callback(_downloadedFiles[filePath]);
		});
	}

	[Inject]
	public void OnInject()
	{
		// Cleanup runs before the flag is set, so waiters are not released while stale files are
		// still being deleted.
		GameSparksManager.WhenAuthenticated(() =>
		{
			UpdateManifestAndDataFiles()
				.DoOnCompleted(() => 
				{
                    CleanUpDataFilesDirectory();

					_updateComplete = true;
				})
				.Subscribe().AddTo(_disposables);
		});
	}

	/// <summary>
	/// Concat subscribes to the file pass only after the manifest pass completes, which
	/// ValidManifest depends on.
	/// </summary>
	IObservable<Unit> UpdateManifestAndDataFiles()
	{
		return Observable.Concat(
			UpdateManifest(),
			UpdateFilesInManifest()
		);
	}

	IObservable<Unit> UpdateManifest()
	{
		return Observable.Concat(
			UpdateManifestShortCode(),
			UpdateFile(kManifestResourcePath)
		);
	}

	IObservable<Unit> UpdateManifestShortCode()
	{
		return GameSparksManager.SendRequest("VersionManager", "UpdateManifestShortCode")
			.Do((string response) => {
				Debug.Log("UpdateManifestShortCode: response: " + response);
				// E.g. a response of {"shortCode":"abc"} stores "abc".
				_latestManifestShortCode = JObject.Parse(response)["shortCode"].Value<string>();
			})
            .AsUnitObservable()
		;
	}

    void CleanUpDataFilesDirectory()
    {
        try{
            Debug.Log("CleanUpDataFilesDirectory BEGIN");

            // Keeps a cached file only if its name is a short code listed in the manifest or is
            // the manifest's own code; anything else in the folder is removed.
            var filesToDelete = PersistentDataManager.DataFiles.Where(
                filepath => !ValidManifest.ContainsValue(Path.GetFileName(filepath)) &&
                    Path.GetFileName(filepath) != _latestManifestShortCode
            );

            foreach (var fileToDelete in filesToDelete)
            {
                PersistentDataManager.Delete(fileToDelete);
            }
        }
        catch (DirectoryNotFoundException e)
        {
            Debug.LogErrorFormat("CleanUpDataFilesDirectory - DirectoryNotFoundException: {0}:{1}\nStackTrace: {2}",
                                 e.GetType(), e.Message, e.StackTrace);

            // A missing folder is recreated rather than treated as fatal; other errors are only
            // logged.
            PersistentDataManager.CreatePersistentDataDirectory();
        }
        catch (Exception e){
            Debug.LogErrorFormat("CleanUpDataFilesDirectory - Exception: {0}:{1}\nStackTrace: {2}",
                                 e.GetType(), e.Message, e.StackTrace);
        }
    }


    /// <summary>
    /// Calls to this method are compiled away unless the DEBUG_LOG symbol is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_LOG")]
    void DebugLog(string method, object msg)
    {
        Debug.LogFormat("DataFileManager.{0}: {1}", method, msg);
    }

    //Once the Manifest has been downloaded we can determine which shortCode matches the request
    string GetShortCode(string resourcePath)
    {
        // The manifest path must bypass ValidManifest, which can only be parsed after the manifest
        // itself has been loaded.
        if (IsManifestPath(resourcePath))
        {
            Debug.Log("GetShortCode: IsManifest: _latestManifestShortCode: " + _latestManifestShortCode);
            return _latestManifestShortCode;
        }

        return ValidManifest.GetValue(resourcePath);
    }

    bool IsManifestPath(string resourcePath)
    {
        return resourcePath == DataFileManager.kManifestResourcePath;
    }

	IObservable<Unit> UpdateFilesInManifest()
	{
		// Starting from ReturnUnit defers reading ValidManifest until subscription, after the
		// manifest has been fetched; Merge runs all fetches concurrently and Last collapses them
		// to one completion value.
		return Observable.ReturnUnit()
		.SelectMany(_ =>
		{
			var observables = ValidManifest.Select( kvp => 
				UpdateFile(kvp.Key)
			).ToList();
			Debug.Log("UpdateFilesInManifest: Count: " + observables.Count);

			//Merge gets called after a short time - so if there's nothing in the list, then just return rather than
			//sitting around waiting for possibly nothing
			if (observables.Count > 0) {
				return observables.Merge();
			} 
			return Observable.ReturnUnit();
		})
		.Last()
		;
	}

    public DataFileManagerManifest ValidManifest
    {
        get {
            if (_validManifest == null) {
                // Parsed on first read only, so the manifest text must already be in
                // _downloadedFiles by then.
                _validManifest = JsonConvert.DeserializeObject<DataFileManagerManifest>(_downloadedFiles.GetValue(kManifestResourcePath));
            }
            return _validManifest;
        }   
    }

    IObservable<Unit> UpdateFile(string resourcePath)
    {
        // Captured by the later lambdas and filled in at subscription, so the lookup happens after
        // the manifest is available.
        string shortCode = string.Empty;
		return Observable.ReturnUnit()
            .Do(_ => {
                shortCode = GetShortCode(resourcePath);
            })
            .SelectMany(_ => 
            {
                return PersistentDataManager.Read(Path.Combine(kDataFileFolder, shortCode));
            })
            .SelectMany(text => 
			{
				// A null or empty cache read counts as a miss and triggers a download.
				if (!string.IsNullOrEmpty(text)) {
                    return Observable.Return(text);
				}

				return DownloadServerFile(shortCode);
			})
			.Do(text => {
                // Keyed by resource path rather than short code, which is how GetDataFile looks
                // texts up.
                _downloadedFiles[resourcePath] = text;
			})
			.AsUnitObservable()
		;
    }

	IObservable<string> DownloadServerFile(string shortCode) 
	{
		return GameSparksManager.RequestDownloadable(shortCode)
			.SelectMany(response =>
			{
				return WebRequestManager.DownloadFileAsObservable(response.Url);
			})
			.Do(text => 
			{
                // Cached under DataFiles/<shortCode>, the same path UpdateFile reads on the next
                // run.
                PersistentDataManager.WriteAllText(Path.Combine(kDataFileFolder, shortCode), text);
			})
        ;
	}
}

/// <summary>
/// Map from resource path to short code, deserialized from the manifest JSON.
/// </summary>
public class DataFileManagerManifest : Dictionary<string,string>
{
    public DataFileManagerManifest() {}
}
