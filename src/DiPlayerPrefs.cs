using UnityEngine;

/// <summary>
/// Forwards to the engine's PlayerPrefs, stored for the whole player.
/// </summary>
public class DiPlayerPrefs : IPlayerPrefs {
    public int GetInt(string key) { return PlayerPrefs.GetInt(key); }
    public int GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }
    public void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
    public string GetString(string key) { return PlayerPrefs.GetString(key); }
    public string GetString(string key, string defaultValue) { return PlayerPrefs.GetString(key, defaultValue); }
    public void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
    public bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
    public void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }
    public void Save() { PlayerPrefs.Save(); }
}
