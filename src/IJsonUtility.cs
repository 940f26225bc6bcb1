/// <summary>
/// Serializes objects to JSON, optionally pretty-printed, and deserializes by generic or runtime
/// type or into an existing object.
/// </summary>
public interface IJsonUtility {
    string ToJson(object obj);
    string ToJson(object obj, bool prettyPrint);
    T FromJson<T>(string json);
    object FromJson(string json, System.Type type);
    void FromJsonOverwrite(string json, object objectToOverwrite);
}
