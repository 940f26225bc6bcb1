/*
 * Holds one chest's configuration: id, unlock time, localization key, asset paths, audio names and
 * per-level data keyed by an int.
 */
using System.Collections.Generic;

public class ChestData 
{

    public string chestId;
    public int unlockTime;
    public string locKey;
    public string iconPath;
    public string openMenuPrefab;
    public string resultScreenPrefab;
    public Dictionary<int, ChestLevelData> levelData;
    public string chestSelectAudio;
    public string chestOpenAudio;
    public string chestPurchaseAudio;
}
