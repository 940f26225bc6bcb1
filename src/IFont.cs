/*
 * Instance form of UnityEngine.Font's OS font name listing, dynamic font creation from one or
 * several OS font names, and maximum vertex count for a string.
 */
using UnityEngine;

public interface IFont
{
	string[] GetOSInstalledFontNames();
	Font CreateDynamicFontFromOSFont(string fontname,int size);
	Font CreateDynamicFontFromOSFont(string[] fontnames,int size);
	int GetMaxVertsForString(string str);
}
