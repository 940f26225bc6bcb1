/*
 * Offers Unity's Color interpolation, HSV conversion and named constant colours through an object.
 * Every member forwards to the matching static on Color and returns a struct by value, so nothing
 * is shared between calls.
 */
using UnityEngine;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Scripting;
public class DiColor : IColor
{
    public DiColor()
    {
    }
    /// <summary>
    /// t is clamped to 0..1: Lerp(black, white, 0.5) gives (0.5, 0.5, 0.5, 1), and a t of 2 still
    /// gives white.
    /// </summary>
    public Color Lerp(Color a, Color b, float t)
    {
        return Color.Lerp(a, b, t);
    }
    /// <summary>
    /// t is not clamped, so a t of 1.5 from black to white gives 1.5 in each colour channel, beyond
    /// the usual 0..1 range.
    /// </summary>
    public Color LerpUnclamped(Color a, Color b, float t)
    {
        return Color.LerpUnclamped(a, b, t);
    }
    /// <summary>
    /// H, S and V come back through out parameters in 0..1, and pure red yields 0, 1, 1.
    /// </summary>
    public void RGBToHSV(Color rgbColor, out float H, out float S, out float V)
    {
        Color.RGBToHSV(rgbColor, out H, out S, out V);
    }
    public Color HSVToRGB(float H, float S, float V)
    {
        return Color.HSVToRGB(H, S, V);
    }
    public Color HSVToRGB(float H, float S, float V, bool hdr)
    {
        return Color.HSVToRGB(H, S, V, hdr);
    }
    public Color red
    {
        get
        {
            return Color.red;
        }
    }
    public Color green
    {
        get
        {
            return Color.green;
        }
    }
    public Color blue
    {
        get
        {
            return Color.blue;
        }
    }
    public Color white
    {
        get
        {
            return Color.white;
        }
    }
    public Color black
    {
        get
        {
            return Color.black;
        }
    }
    public Color yellow
    {
        get
        {
            return Color.yellow;
        }
    }
    public Color cyan
    {
        get
        {
            return Color.cyan;
        }
    }
    public Color magenta
    {
        get
        {
            return Color.magenta;
        }
    }
    public Color gray
    {
        get
        {
            return Color.gray;
        }
    }
    /// <summary>
    /// Returns the same colour as gray.
    /// </summary>
    public Color grey
    {
        get
        {
            return Color.grey;
        }
    }
    public Color clear
    {
        get
        {
            return Color.clear;
        }
    }
}
