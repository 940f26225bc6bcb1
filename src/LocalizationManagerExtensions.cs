/*
 * Each stream waits for the ready signal and localizes only then, so the result includes the
 * merged primary strings.
 */
using UniRx;

public static class LocalizationManagerExtensions
{
	public static UniRx.IObservable<string> LocalizeAsObservable(this ILocalizationManager @this, string key)
	{
		return @this.WhenReady().Select(_ => @this.Localize(key));	
	}

	public static UniRx.IObservable<string> LocalizeAsObservable(this ILocalizationManager @this, string key, params object[] parameters)
	{
		return @this.WhenReady().Select(_ => @this.Localize(key, parameters));
	}
}
