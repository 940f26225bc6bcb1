/*
 * Empty marker attribute on Unity's PropertyAttribute base, for tagging serialized fields.
 */
using UnityEngine;

public class EnumFlagAttribute : PropertyAttribute
{
    public EnumFlagAttribute()
    {
    }
}
