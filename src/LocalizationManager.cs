/*
 * Loads localized strings for the system language and looks keys up in them. OnInject
 * synchronously loads an initial table from Resources. It then asks the data file manager for a
 * primary table, merges that over the initial one, overwriting equal keys, and only then marks the
 * data ready. Lookups lower-case the key and fall back to the key itself. A static debug flag,
 * toggled by a console command, prefixes each result with a marker saying whether the key was
 * found.
 */
using UniRx;
using Newtonsoft.Json;
using System.Collections.Generic;
using System;
using System.Diagnostics;
using Zenject;
using UnityEngine;
using System.Security;
using System.Text;

public class LocalizationManager : ILocalizationManager, IDisposable
{
	public static bool debug = false;

	private const char kDebugSuccess = '*';
	private const char kDebugFailure = '!';

	private bool _dataReady = false;

	[Inject]
	private IUpdateManager UpdateManager;
	[Inject]
	private SmartConsole SmartConsole;
	[Inject]
	private IExceptionHandler ExceptionHandler;

	private Dictionary<string, string> _LocData = new Dictionary<string, string>();

	public LocalizationManager()
	{
	}

	public string SelectedLanguage
	{
		get { return SelectedLanguage_Static; }
	}

	/// <summary>
	/// Maps the system language to the name used in both file paths. Chinese variants collapse to
	/// Chinese, Spanish returns the configurable _spanishString, and unlisted languages fall back
	/// to English; e.g. French yields Loc/Initial_French.json.
	/// </summary>
	private static string SelectedLanguage_Static
	{
		get
		{
			var language = SystemLanguage.English.ToString();
			switch (Application.systemLanguage)
			{
				case SystemLanguage.Italian:
				case SystemLanguage.Japanese:
				case SystemLanguage.Korean:
				case SystemLanguage.Portuguese:
				case SystemLanguage.Russian:
				case SystemLanguage.French:
				case SystemLanguage.German:
				case SystemLanguage.English:
					{
						language = Application.systemLanguage.ToString();
						break;
					}
				case SystemLanguage.ChineseSimplified:
				case SystemLanguage.ChineseTraditional:
				case SystemLanguage.Chinese:
				{
					language = SystemLanguage.Chinese.ToString();
					break;
				}
				case SystemLanguage.Spanish:
				{
					return _spanishString;
				}
				default:
				{
					language = SystemLanguage.English.ToString();
					break;
				}
			}

			return language;
		}
	}

	private static string InitialStringsPath
	{
		get { return string.Format("Loc/Initial_{0}.json", SelectedLanguage_Static); }
	}

	private static string PrimaryStringsPath
	{
		get { return string.Format("DataFiles/Loc/Master_{0}.json", SelectedLanguage_Static); }
	}

	public bool IsReady
	{
		get { return _dataReady; }
	}

	/// <summary>
	/// Emits one Unit once _dataReady is true; UpdateManagerCore's When fires immediately if it
	/// already is, otherwise it polls each update.
	/// </summary>
	public IObservable<Unit> WhenReady()
	{
		return UpdateManager.WhenAsObservable(() => _dataReady);
	}

	public string Localize(string key)
	{
		return Localize(_LocData, key);
	}

	public string Localize(string key, params object[] parameters)
	{
		return Localize(_LocData, key, parameters);
	}

	public string ToReadableString(TimeSpan span)
	{
		var days = Localize("time_acronym_day");
		var hours = Localize("time_acronym_hour");
		var minutes = Localize("time_acronym_minute");
		var seconds = Localize("time_acronym_second");

		string formattedTime;

		// The absolute duration picks the two largest units, but each part is clamped at zero. A
		// negative span such as minus two hours therefore prints zero hours and zero minutes,
		// while 1 day 3 hours shows days and hours.
		if (span.Duration().Days > 0)
		{
			formattedTime = string.Format(
				"{0:0}{1} {2:0}{3}",
				Math.Max(0, span.Days), days,
				Math.Max(0, span.Hours), hours);
		}
		else if (span.Duration().Hours > 0)
		{
			formattedTime = string.Format(
				"{0:0}{1} {2:0}{3}",
				Math.Max(0, span.Hours), hours,
				Math.Max(0, span.Minutes), minutes);
		}
		else
		{
			formattedTime = string.Format(
				"{0:0}{1} {2:0}{3}",
				Math.Max(0, span.Minutes), minutes,
				Math.Max(0, span.Seconds), seconds);
		}

		return formattedTime;
	}

	public string ToFullReadableString(TimeSpan span)
	{
		var days = Localize("time_acronym_day");
		var hours = Localize("time_acronym_hour");
		var minutes = Localize("time_acronym_minute");
		var seconds = Localize("time_acronym_second");

		string formattedTime;
		formattedTime = string.Format(
			"{0:0}{1} {2:0}{3} {4:0}{5} {6:0}{7}",
			Math.Max(0, span.Days), days,
			Math.Max(0, span.Hours), hours,
			Math.Max(0, span.Minutes), minutes,
			Math.Max(0, span.Seconds), seconds);

		return formattedTime;
	}

	public string TrimDebugCharacters(string value)
	{
		return TrimDebugCharacers_Static(value);
	}

	/// <summary>
	/// Static and saved under the PlayerPrefs key spanish; a change affects only paths built
	/// afterwards.
	/// </summary>
	private static string _spanishString = "Spanish_LATAM";
	public void SetSpanishString(string newSpanishString)
	{
		_spanishString = newSpanishString;
		PlayerPrefs.SetString("spanish", _spanishString);
	}

	private UniRx.CompositeDisposable _disposables = new UniRx.CompositeDisposable();

	public void Dispose()
	{
		_disposables.Dispose();
	}

	private static string TrimDebugCharacers_Static(string value)
	{
		// Only leading markers are removed, and only in debug mode, so with debug off a key
		// starting with * or ! keeps its prefix.
		if (!debug)
		{
			return value;
		}

		var list = new[] {kDebugSuccess, kDebugFailure};
		return value.TrimStart(list);
	}

	private static string Localize(Dictionary<string, string> data, string key)
	{
		// In debug mode, markers already on the key are kept as type and a new marker is
		// prepended: with title present, key Title returns * plus its value, while a missing key
		// Foo returns !Foo.
		key = key ?? string.Empty;

		string keyTrimmed = string.Empty;
		string type = string.Empty;
		if (LocalizationManager.debug)
		{
			keyTrimmed = LocalizationManager.TrimDebugCharacers_Static(key);
			type = key.Substring(0, key.Length - keyTrimmed.Length);
			if (data.ContainsKey(keyTrimmed.ToLower()))
			{
				type = kDebugSuccess + type;
			}
			else
			{
				type = kDebugFailure + type;
			}
		}
		else
		{
			keyTrimmed = key;
		}

		string value = string.Empty;
		// A miss returns the trimmed key itself, keeping its original case.
		if (!data.TryGetValue(keyTrimmed.ToLower(), out value))
		{
			value = keyTrimmed;
		}

		if (debug)
		{
			return type + value;
		}
		else
		{
			return value;
		}
	}

	private static string Localize(Dictionary<string, string> data, string key, params object[] parameters)
	{
		// For a missing key, the key becomes the format string, so any braces in it are still
		// parsed by string.Format.
		return string.Format(Localize(data, key), parameters);
	}

	[Inject]
	private void OnInject(IDataFileManager dataFileManager)
	{
		_dataReady = false;

		// Read before the paths below are built, so the loads use the saved Spanish name.
		if (!string.IsNullOrEmpty(PlayerPrefs.GetString("spanish")))
		{
				_spanishString = PlayerPrefs.GetString("spanish");
		}

		if (!string.IsNullOrEmpty(InitialStringsPath))
		{
			var initialData = Resources.Load(InitialStringsPath, typeof(TextAsset)) as TextAsset;
			_LocData = JsonConvert.DeserializeObject<Dictionary<string, string>>(initialData.text);
		}

		if (string.IsNullOrEmpty(PrimaryStringsPath))
		{
			return;
		}

		// Merges into the existing dictionary, so initial strings stay usable until the primary
		// table replaces them.
		dataFileManager.GetDataFile(PrimaryStringsPath, primaryText =>
		{
			Concat<string, string>(_LocData, JsonConvert.DeserializeObject<Dictionary<string, string>>(primaryText));

			_dataReady = true;
		});

		// Flips the static flag shared by every instance, then calls RestartClient; the
		// subscription ends on Dispose.
		SmartConsole.ObserveCommand("cheat.toggleLocMarks").Subscribe(msg =>
		{
			debug = !debug;
			ExceptionHandler.RestartClient("LocalizationManager.cs: Loc Mark Toggle", false);
		}).AddTo(_disposables);
	}

	private static void Concat<T1, T2>(Dictionary<T1, T2> @this, Dictionary<T1, T2> other)
	{
		foreach (var pair in other)
		{
			@this[pair.Key] = pair.Value;
		}
	}

	[Conditional("DEBUG_LOG")]
	private static void DebugLog(object msg)
	{
		DebugEx.Log(msg);
	}
}
