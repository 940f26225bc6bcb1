/*
 * Interpolates byte-based Color32 values through Unity's statics. Lerp clamps t, so a channel
 * going from 0 to 200 at t 0.25 gives 50, while LerpUnclamped lets t run past 1.
 */
using UnityEngine;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Scripting;
public class DiColor32 : IColor32
{
    public DiColor32()
    {
    }
    public Color32 Lerp(Color32 a, Color32 b, float t)
    {
        return Color32.Lerp(a, b, t);
    }
    public Color32 LerpUnclamped(Color32 a, Color32 b, float t)
    {
        return Color32.LerpUnclamped(a, b, t);
    }
}
