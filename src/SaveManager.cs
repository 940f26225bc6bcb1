/*
 * Stores serializable objects under string keys and packs them into a byte array: a four-byte
 * header number followed by a length-prefixed JSON string of the whole manager. Objects live in
 * _loadedJsonData, either as deserialized instances or as raw JSON strings until first requested.
 * JsonUtility's serialization callbacks convert that map to and from the _jsonData list, which it
 * can serialize.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SaveManager : ISerializationCallbackReceiver
{
    /// <summary>
    /// Written as the first four bytes of every Save result and checked by
    /// IsSaveManagerCompatibleData and Load.
    /// </summary>
    private static readonly uint kMagicNumber = 0x6A736F6E;

    [Serializable]
    private class SaveManagerData
    {
        [SerializeField]
        public string Key;

        [SerializeField]
        public string Value;

        public SaveManagerData(string k, string v)
        {
            Key = k;
            Value = v;
        }
    }

    [SerializeField]
    private List<SaveManagerData> _jsonData = new List<SaveManagerData>();

    private readonly Dictionary<string, object> _loadedJsonData = new Dictionary<string, object>();

    #region Events

	public event Action BeforeSerialize = delegate { };

    public event Action AfterDeserialize = delegate { };

    #endregion Events

    public void OnBeforeSerialize()
	{
		BeforeSerialize();

		_jsonData.Clear();

		// Entries never fetched through GetSaveData are still strings and are written back
		// unchanged; fetched ones are re-serialized, so edits made to them are saved.
		foreach (var kvp in _loadedJsonData)
		{
			object data = kvp.Value;

			// Gotcha: This seems to prevent a "many fields in class ignored" error that was encountered when saving profiles
			if (!(data is string))
			{
				data = JsonUtility.ToJson(kvp.Value);
			}

			_jsonData.Add(new SaveManagerData(kvp.Key, (string)data));
		}
	}

    public void OnAfterDeserialize()
    {
        _loadedJsonData.Clear();

        for (int i = 0; i < _jsonData.Count; ++i)
        {
            // Add throws if the saved list holds the same key twice.
            _loadedJsonData.Add(_jsonData[i].Key, _jsonData[i].Value);
        }

        AfterDeserialize();
    }

    public static bool IsSaveManagerCompatibleData(byte[] data)
    {
        if (data == null || data.Length < 4)
            return false;

        byte[] buffer = new byte[] {
                data[0],
                data[1],
                data[2],
                data[3],
            };

        // BitConverter reads in machine byte order, while BinaryWriter writes the uint
        // little-endian, so these agree on little-endian platforms.
        int first32 = BitConverter.ToInt32(buffer, 0);
        return first32 == kMagicNumber;
    }

    public void InitNew()
    {
        _jsonData.Clear();
        _loadedJsonData.Clear();
    }

    public byte[] Save()
    {
        using (var ms = new MemoryStream(1024))
        {
            var binaryWriter = new BinaryWriter(ms);

            binaryWriter.Write(kMagicNumber);

            string json = JsonUtility.ToJson(this);
            binaryWriter.Write(json);

            binaryWriter.Close();

            return ms.ToArray();
        }
    }

    public void Load(byte[] data)
    {
        using (var ms = new MemoryStream(data))
        {
            var binaryReader = new BinaryReader(ms);

            uint magicNumber = binaryReader.ReadUInt32();
            // A wrong header is only logged; the rest is still read as a string.
            if (magicNumber != kMagicNumber)
            {
                Debug.LogError("SaveManager tried to load an unknown byte array!");
            }

            string json = binaryReader.ReadString();
            // Overwrites _jsonData, after which OnAfterDeserialize rebuilds the lookup map and
            // raises AfterDeserialize.
            JsonUtility.FromJsonOverwrite(json, this);

            binaryReader.Close();
        }
    }

    public T GetSaveData<T>(string key = null) where T : class
    {
        key = key ?? typeof(T).Name;

        if (_loadedJsonData.ContainsKey(key))
        {
            object data = _loadedJsonData[key];
            // A raw string is deserialized once and replaces its entry, so later calls return the
            // same instance.
            if (data is string)
            {
                data = JsonUtility.FromJson<T>((string)data);
                _loadedJsonData[key] = data;
            }
            return (T)data;
        }

        // A missing key gets a fresh default instance, stored so it is included in the next Save.
        var newObj = Activator.CreateInstance<T>();
        _loadedJsonData[key] = newObj;
        return newObj;
    }
}
