/*
 * Wraps the engine's JsonUtility in an IJsonUtility instance and passes every argument through
 * unchanged. FromJsonOverwrite fills the given existing object in place instead of returning a new
 * one.
 */
using UnityEngine;

/// <summary>
/// Forwards to the engine's JsonUtility.
/// </summary>
public class DiJsonUtility : IJsonUtility {
    public string ToJson(object obj) { return JsonUtility.ToJson(obj); }
    public string ToJson(object obj, bool prettyPrint) { return JsonUtility.ToJson(obj, prettyPrint); }
    public T FromJson<T>(string json) { return JsonUtility.FromJson<T>(json); }
    public object FromJson(string json, System.Type type) { return JsonUtility.FromJson(json, type); }
    public void FromJsonOverwrite(string json, object objectToOverwrite) { JsonUtility.FromJsonOverwrite(json, objectToOverwrite); }
}
