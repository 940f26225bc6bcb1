// Game data download and cache: the manifest and the files it lists land under persistentDataPath/DataFiles,
// and a later boot reads those copies instead of downloading them again.
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;
using Xunit;

public class DataFileTests : PlayerLoopTest
{
    [Fact]
    public void DataFilesAreDownloadedOnceAndReadFromTheCacheLater()
    {
        BootToFrontEnd();
        var folder = Path.Combine(Root, "data", "DataFiles");
        var manifest = JObject.Parse(File.ReadAllText(Path.Combine(folder, "DataFileManagerManifest.json")));
        Assert.Contains("designData.json", manifest.Properties().Select(p => (string)p.Value));
        Assert.All(manifest.Properties(), p => Assert.True(File.Exists(Path.Combine(folder, (string)p.Value))));

        // A copy that differs from the server's file: a new download would overwrite it.
        var strings = Path.Combine(folder, "Master_English.json");
        File.WriteAllText(strings, "{\"cache_probe\":\"from the cache\"}");
        Player.Reset();
        BootToFrontEnd();
        Assert.Equal("from the cache", Resolve<ILocalizationManager>().Localize("cache_probe"));
        Assert.Equal(manifest.Count + 1, Directory.GetFiles(folder).Length);
    }
}
