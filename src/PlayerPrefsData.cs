/*
 * Stores one object of type T in PlayerPrefs as JSON under a fixed key. The constructor loads it
 * straight away. Callers change Value in place, then either call Save or call MarkDirty and later
 * SaveIfDirty.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using UnityEngine;

#pragma warning disable 0162

public class PlayerPrefsData<T> where T : new()
{
	[NotNull] bool     _isDirty = false;
	[NotNull] string   _playerPrefsKey;
	[CanBeNull] T      _playerPrefsData;

	public PlayerPrefsData([NotNull] string playerPrefsKey)
	{
		_playerPrefsKey = playerPrefsKey;
		Load();
	}

	public bool HasValue => _playerPrefsData.IsAlive();

	public T Value => _playerPrefsData;

	public void Load()
	{
		var playerPrefsDataString = PlayerPrefs.GetString(_playerPrefsKey);
		// A missing or empty entry gives a new default T rather than null.
		_playerPrefsData = string.IsNullOrEmpty(playerPrefsDataString) ? new T() : JsonConvert.DeserializeObject<T>(playerPrefsDataString);
		LogPlayerPrefs();
	}

	public void Save()
	{
		// Deserializing the JSON text null can leave the field null, so a default T is written in
		// its place.
		if ( _playerPrefsData.IsNull() )  _playerPrefsData = new T();
		PlayerPrefs.SetString(_playerPrefsKey, JsonConvert.SerializeObject(_playerPrefsData));
		PlayerPrefs.Save();
		
		LogPlayerPrefs();
	}

	public void SaveIfDirty()
	{
		if( _isDirty ) {
			Save();
			// The flag is cleared only after Save has run, so a pending change is not lost before
			// it is written.
			_isDirty = false;
		}
	}
	
	public void MarkDirty()
	{
		_isDirty = true;
	}

	[System.Diagnostics.Conditional("DEBUG_LOG")]
	static void DebugLog(object msg)
	{
		DebugEx.Log(msg);
	}
	
	[System.Diagnostics.Conditional("SHOW_PLAYER_PREFS")]
	void LogPlayerPrefs()
	{
		// This reads the stored string back from PlayerPrefs, not the object in memory. It logs
		// only when both SHOW_PLAYER_PREFS and DEBUG_LOG are defined.
		DebugLog($"Player Prefs for key [{_playerPrefsKey}]" +
			     $"\n---------\n" +
			     $"{PlayerPrefs.GetString(_playerPrefsKey)}\n" +
			     $"---------");
	}
}
