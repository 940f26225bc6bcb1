/*
 * Builds two-key Unity AnimationCurves through AnimationCurve's static factory methods.
 */
using UnityEngine;

public class DiAnimationCurve : IAnimationCurve
{
    public DiAnimationCurve() { }
    public AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
    {
        return AnimationCurve.Linear(timeStart, valueStart, timeEnd, valueEnd);
    }
    /// <summary>
    /// Flat tangents at both keys make the value ease in and out instead of changing at a steady
    /// rate.
    /// </summary>
    public AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
    {
        return AnimationCurve.EaseInOut(timeStart, valueStart, timeEnd, valueEnd);
    }
}
