/*
 * Holds an enum type and a member name; ObjectValue parses them into the enum value.
 */
using Newtonsoft.Json;
using UnityEngine;

public class EnumWrapper
{
    [SerializeField]
    public System.Type type;
    [SerializeField]
    public string value;

    [JsonIgnore]
    public object ObjectValue
    {
        get { return System.Enum.Parse( type, value ); }
    }
}
