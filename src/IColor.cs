/// <summary>
/// Declares as instance members the same signatures as UnityEngine.Color's static interpolation,
/// RGB to HSV conversion both ways and named colours, so consumers can reach them through an
/// injected object rather than the static type; HSVToRGB has an overload with an extra hdr flag.
/// </summary>
public interface IColor
{
	UnityEngine.Color Lerp(UnityEngine.Color a, UnityEngine.Color b, float t);
	UnityEngine.Color LerpUnclamped(UnityEngine.Color a, UnityEngine.Color b, float t);
	void RGBToHSV(UnityEngine.Color rgbColor, out float H, out float S, out float V);
	UnityEngine.Color HSVToRGB(float H, float S, float V);
	UnityEngine.Color HSVToRGB(float H, float S, float V, bool hdr);
	
	UnityEngine.Color red { get; }
	UnityEngine.Color green { get; }
	UnityEngine.Color blue { get; }
	UnityEngine.Color white { get; }
	UnityEngine.Color black { get; }
	UnityEngine.Color yellow { get; }
	UnityEngine.Color cyan { get; }
	UnityEngine.Color magenta { get; }
	UnityEngine.Color gray { get; }
	UnityEngine.Color grey { get; }
	UnityEngine.Color clear { get; }
}
