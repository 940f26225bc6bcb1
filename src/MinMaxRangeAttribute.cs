/*
 * Property attribute that only stores a min and a max bound for whatever reads it.
 */
using UnityEngine;

public class MinMaxRangeAttribute : PropertyAttribute
{
    public float min;
    public float max;

    public MinMaxRangeAttribute(float min, float max)
    {
        this.min = min;
        this.max = max;
    }
}
