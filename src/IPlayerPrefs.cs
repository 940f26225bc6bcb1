/// <summary>
/// Mirrors the UnityEngine.PlayerPrefs members that the game uses.
/// </summary>
public interface IPlayerPrefs {
    int GetInt(string key);
    int GetInt(string key, int defaultValue);
    void SetInt(string key, int value);
    string GetString(string key);
    string GetString(string key, string defaultValue);
    void SetString(string key, string value);
    bool HasKey(string key);
    void DeleteKey(string key);
    void Save();
}
