/*
 * Shows a localized string in a TextMeshProUGUI and drops one leading asterisk from each value the
 * localization manager emits. Localize runs on injection and whenever LocalizationKey changes to a
 * new value. It replaces the text subscription and starts a per-frame subscription that reassigns
 * the current text on three updates and then disposes itself.
 */
using System;
using UnityEngine;
using TMPro;
using UniRx;
using Zenject;

[RequireComponent(typeof(TextMeshProUGUI))]
[ExecuteInEditMode]
public class LocalizedTextPro_RemoveAsterisk : MonoBehaviour
{
	#region Zenject injection

	[Inject]
	private ILocalizationManager LocalizationManager;
	[Inject]
	private IUpdateManager UpdateManager;

	#endregion

	[SerializeField]
	string _LocalizationKey;

	private TextMeshProUGUI _textMeshPro;

	private IDisposable _disposable;
	private IDisposable _updateDisposable;

	public string LocalizationKey
	{
		get
		{
			return _LocalizationKey;
		}
		set
		{
			if(_LocalizationKey != value)
			{
				_LocalizationKey = value;
				Localize();
			}
		}
	}

	private void Text(string text)
	{
		// Only the first character is removed, so "**Title" becomes "*Title"; null or empty text
		// is assigned unchanged.
		if (!string.IsNullOrEmpty(text) && text[0] == '*')
			text = text.Substring(1);

		TextMeshPro.text = text;
	}

	private void UpdateTextHack()
	{
		if (ObjectExtension.IsAlive(TextMeshPro))
		{
			string text = TextMeshPro.text;
			TextMeshPro.text = text;
		}
	}

	private TextMeshProUGUI TextMeshPro
	{
		get
		{
			// Returns null once this component has been destroyed, which makes UpdateTextHack skip
			// the assignment.
			if(!ObjectExtension.IsAlive(this))
				return null;

			if(_textMeshPro.IsNull())
			{
				_textMeshPro = GetComponent<TextMeshProUGUI>();
			}

			return _textMeshPro;
		}
	}

	[Inject]
	private void Localize()
	{
		// Disposing first keeps one live text subscription, so values for an old key can no longer
		// overwrite the text.
		if(!_disposable.IsNull())
		{
			_disposable.Dispose();
		}

		_disposable = LocalizationManager.LocalizeAsObservable(LocalizationKey).Subscribe(text => Text(text));

		// The counter is local to this call, so each Localize call gets its own three-update run.
		int hackUpdateCount = 0;
		if(!_updateDisposable.IsNull())
		{
			_updateDisposable.Dispose();
		}
		_updateDisposable = UpdateManager.UpdateAsObservable().Subscribe(_ =>
		{
			UpdateTextHack();
			// A new update subscription is created on every call after disposing the previous
			// one.
			if (++hackUpdateCount > 2)
				_updateDisposable.Dispose();
		});
	}

	private void OnDestroy()
	{
		if(!_disposable.IsNull())
		{
			_disposable.Dispose();
		}
	}
}
