/*
 * Property attribute that captures an enum type's value names as strings, with helpers to map
 * between a name, its position in that array and the enum value itself.
 */
using System;
using UnityEngine;


public class SerializeEnumAsString : PropertyAttribute
{
    private string[] _StringValues;


    public SerializeEnumAsString(Type enumToUse)
    {
        if (enumToUse.IsEnum == false)
        {
            Debug.LogError("SerializeEnumAsString - Type [" + enumToUse + "] is not an enum.");
        }

        Array values = Enum.GetValues(enumToUse);
        this._StringValues = new string[values.Length];
        // Order follows Enum.GetValues, so an index here is a position in that list, not
        // necessarily the enum's numeric value.
        for (int i = 0; i < values.Length; ++i)
        {
            object value = values.GetValue(i);
            if (value == null)
            {
                this._StringValues[i] = string.Empty;
            }
            else
            {
                this._StringValues[i] = value.ToString();
            }
        }
    }


    public static T StringToEnum<T>(string enumAsString)
        where T : struct, IConvertible
    {
        Type enumType = typeof(T);
        if (enumType.IsEnum == false)
        {
            Debug.LogError("SerializeEnumAsString - Type [" + enumType + "] is not an enum.");
            return default(T);
        }

        // Enum.Parse throws when the string matches no member.
        return (T)Enum.Parse(enumType, enumAsString);
    }


    public string[] EnumValues { get { return this._StringValues; } }


    public int StringToIndex(string enumAsString)
    {
        // Returns -1 when the name is not in the list.
        return Array.IndexOf(this._StringValues, enumAsString);
    }

    public string IndexToString(int enumAsIdx)
    {
        return this._StringValues[enumAsIdx];
    }
}
