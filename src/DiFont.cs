/*
 * Forwards to Unity's static Font helpers for listing the operating system's installed fonts and
 * building dynamic fonts from them. The array overload of CreateDynamicFontFromOSFont takes names
 * that serve as fallbacks when a glyph is missing. GetMaxVertsForString gives an upper bound for
 * sizing vertex buffers.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Collections;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Scripting;
using UnityEngine.Scripting.APIUpdating;

public class DiFont : IFont
{
    public DiFont()
    {
    }
    public string[] GetOSInstalledFontNames()
    {
        return Font.GetOSInstalledFontNames();
    }
    public Font CreateDynamicFontFromOSFont(string fontname, int size)
    {
        return Font.CreateDynamicFontFromOSFont(fontname, size);
    }
    public Font CreateDynamicFontFromOSFont(string[] fontnames, int size)
    {
        return Font.CreateDynamicFontFromOSFont(fontnames, size);
    }
    public int GetMaxVertsForString(string str)
    {
        return Font.GetMaxVertsForString(str);
    }
}
