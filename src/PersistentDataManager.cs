using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Zenject;
using UniRx;
using Debug = UnityEngine.Debug;

public class PersistentDataManager : IPersistentDataManager
{
    /// <summary>
    /// Prepended to the full path so ObservableWWW can load a local file.
    /// </summary>
    const string kFilePrefix = "file://";

    /// <summary>
    /// Set by Zenject field injection, not through a constructor.
    /// </summary>
    [Inject]
    private IFile File;

    public IEnumerable<string> Files
    {
        get
        {
            return Directory.GetFiles(Application.persistentDataPath, "*", SearchOption.AllDirectories)
                .Select(filepath => GetRelativePath(filepath, Application.persistentDataPath));
        }
    }

    public IEnumerable<string> DataFiles
    {
        get
        {
            // Directory.GetFiles throws DirectoryNotFoundException while the DataFiles folder does
            // not exist yet, for example before CreatePersistentDataDirectory or a write into that
            // folder.
            return Directory.GetFiles(Path.Combine(Application.persistentDataPath, "DataFiles"), "*", SearchOption.AllDirectories)
                .Select(filepath => GetRelativePath(filepath, Application.persistentDataPath));
        }
    }

    /// <summary>
    /// Normalizes both paths to forward slashes, makes the base end in a separator, and lets
    /// Uri.MakeRelativeUri compute the difference.
    /// </summary>
    public static string GetRelativePath(string fullPath, string basePath)
    {
        // it doesn't work if the paths are not normalized
        fullPath = fullPath.Replace(Path.DirectorySeparatorChar, '/');
        basePath = basePath.Replace(Path.DirectorySeparatorChar, '/');

        if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.OrdinalIgnoreCase))
        {
            basePath += Path.DirectorySeparatorChar;
        }

        // The base needs a trailing separator so Uri treats it as a directory; for example, base
        // /data/app and full /data/app/DataFiles/x.txt give DataFiles/x.txt.
        var baseUri = new Uri(basePath);
        var fullUri = new Uri(fullPath);
        var relativeUri = baseUri.MakeRelativeUri(fullUri);
        // MakeRelativeUri escapes characters such as spaces as %20; unescaping turns "a%20b.txt"
        // back into "a b.txt".
        return Uri.UnescapeDataString(relativeUri.ToString());        
    }

    /// <summary>
    /// Deleting a missing file does nothing, and any exception is logged rather than rethrown.
    /// </summary>
    public void Delete(string dataPath)
    {
        try
        {
            Debug.LogFormat("PersistentDataManager.Delete: {0}", dataPath);
            var filePath = ToPersistentDataPath(dataPath);
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }
        catch (Exception error)
        {
            Debug.LogErrorFormat("PersistentDataManager at dataPath: {0} - Exception: {1}:{2}\nStackTrace: {3}", dataPath, error.GetType(), error.Message, error.StackTrace);
        }
    }

    /// <summary>
    /// The existence check comes first so that a missing file produces a single null value instead
    /// of a failed request.
    /// </summary>
    public IObservable<string> Read(string dataPath)
    {
        var filePath = ToPersistentDataPath(dataPath);
        if (!File.Exists(filePath))
            return Observable.Return<string>(null);
        return ObservableWWW.Get(BuildUrl(dataPath), null, null);
    }

    /// <summary>
    /// Directory.CreateDirectory does nothing when the folder already exists; the full path is
    /// returned.
    /// </summary>
    public string CreatePersistentDataDirectory()
    {
        var dirPath = Path.Combine(Application.persistentDataPath, "DataFiles");
        Directory.CreateDirectory(dirPath);
        return dirPath;
    }

    /// <summary>
    /// Missing parent folders are created first, so a dataPath such as DataFiles/sub/x.json can be
    /// written directly; existing content is replaced.
    /// </summary>
    public void WriteAllText(string dataPath, string text)
    {
        var filePath = CreateDataDirectory(dataPath);
        File.WriteAllText(filePath, text);
    }

    /// <summary>
    /// Returns null for a missing file, which lets callers tell "never written" apart from a real
    /// time.
    /// </summary>
    public DateTime? GetLastWriteTime(string dataPath)
    {
        var filePath = ToPersistentDataPath(dataPath);
        if (!File.Exists(filePath))
            return null;
        return File.GetLastWriteTime(filePath);
    }

    /// <summary>
    /// Unlike GetLastWriteTime, this does not check that the file exists.
    /// </summary>
    public void SetLastWriteTime(string dataPath, DateTime timestamp)
    {
        var filePath = ToPersistentDataPath(dataPath);
        File.SetLastWriteTime(filePath, timestamp);
    }

    private string CreateDataDirectory(string dataPath)
    {
        var filePath = ToPersistentDataPath(dataPath);
        Directory.CreateDirectory(Path.GetDirectoryName(filePath));
        return filePath;
    }

    /// <summary>
    /// Path.Combine returns the second argument unchanged when it is rooted, so an absolute
    /// filePath bypasses the persistent root.
    /// </summary>
    private static string ToPersistentDataPath(string filePath)
    {
        return Path.Combine(Application.persistentDataPath, filePath) ;
    }

    private string BuildUrl(string dataPath)
    {
        return kFilePrefix + ToPersistentDataPath(dataPath);
    }

    /// <summary>
    /// Calls to this method are dropped unless the DEBUG_LOG symbol is defined.
    /// </summary>
    [Conditional("DEBUG_LOG")]
    private void DebugLog(string method, object msg)
    {
        Debug.LogFormat("PersistentDataManager.{0}: {1}", method, msg);
    }
}
