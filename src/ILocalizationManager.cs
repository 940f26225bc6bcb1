/*
 * Localizes keys, optionally with format parameters, and turns time spans into readable text. It
 * also reports readiness and the selected language.
 */
using System;
using UniRx;

public interface ILocalizationManager {
    bool IsReady { get; }
    IObservable<Unit> WhenReady();
    string ToReadableString(TimeSpan span);
    string ToFullReadableString(TimeSpan span);
    string Localize(string key);
    string Localize(string key, params object[] parameters);
    string TrimDebugCharacters(string value);
    void SetSpanishString(string newSpanishString);
    string SelectedLanguage { get; }
}
