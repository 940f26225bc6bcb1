/*
 * Makes a Dictionary that Unity can save. Before serialization every entry is copied into the
 * _data list of TPair objects; after deserialization the dictionary is rebuilt from that list and
 * the list is emptied. TPair must be a pair subclass with a parameterless constructor, since each
 * element is built with new TPair().
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;


[Serializable]
public class SerializableDictionaryPair<TGenericKey, TGenericValue>
{
    [SerializeField] public TGenericKey Key;
    [SerializeField] public TGenericValue Value;
}


[Serializable]
public class SerializableDictionary<TKey, TValue, TPair>
    : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
    where TPair : SerializableDictionaryPair<TKey, TValue>, new()
{
    [SerializeField] private List<TPair> _data = new List<TPair>();


    public void OnBeforeSerialize()
    {
        // Cleared first so pairs already removed from the dictionary are not written again.
        this._data.Clear();
        foreach (var kvp in this)
        {
            var instance = new TPair();
            instance.Key = kvp.Key;
            instance.Value = kvp.Value;
            this._data.Add(instance);
        }
    }

    public void OnAfterDeserialize()
    {
        this.Clear();
        for (int i = 0; i < this._data.Count; i++)
        {
            TKey key = this._data[i].Key;
            TValue value = this._data[i].Value;
            // A duplicate key is replaced with default(TKey). A pair whose key is null, or whose
            // default key is already present, is skipped.
            if (key != null && this.ContainsKey(key))
            {
                key = default(TKey);
                this._data[i].Key = key;
            }
            if (key == null || this.ContainsKey(key))
                continue;
            this.Add(key, value);
        }
        // The list holds data only during a save or load; OnBeforeSerialize refills it.
        this._data.Clear();
    }
}
