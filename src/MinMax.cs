/*
 * Serializable float range whose GetRandomValue draws a value between min and max with Unity's
 * Random.Range.
 */
using UnityEngine;

[System.Serializable]
public class MinMax
{
    public  float min;
    public  float max;

    public MinMax(float min, float max)
    {
        this.min = min;
        this.max = max;
    }

    public float GetRandomValue()
    {
        return Random.Range(min, max);
    }
}
