/*
 * Converts between Color and HTML-style hex strings using Unity's ColorUtility. Color.red becomes
 * FF0000 from ToHtmlStringRGB and FF0000FF from the RGBA form, and parsing reports failure through
 * its bool result.
 */
using UnityEngine;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Scripting;
public class DiColorUtility : IColorUtility
{
    public DiColorUtility()
    {
    }
    public bool TryParseHtmlString(string htmlString, out Color color)
    {
        return ColorUtility.TryParseHtmlString(htmlString, out color);
    }
    public string ToHtmlStringRGB(Color color)
    {
        return ColorUtility.ToHtmlStringRGB(color);
    }
    public string ToHtmlStringRGBA(Color color)
    {
        return ColorUtility.ToHtmlStringRGBA(color);
    }
}
