/// <summary>
/// Declares instance versions of UnityEngine.ColorUtility's HTML colour string parsing and RGB or
/// RGBA formatting.
/// </summary>
public interface IColorUtility
{
	bool TryParseHtmlString(string htmlString, out UnityEngine.Color color);
	string ToHtmlStringRGB(UnityEngine.Color color);
	string ToHtmlStringRGBA(UnityEngine.Color color);
}
