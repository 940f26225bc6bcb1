using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;
using TMPro;
using Zenject;

[ExecuteInEditMode]
[RequireComponent(typeof(TextMeshProUGUI))]
public class LocalizedTextPro : MonoBehaviour
{
    [SerializeField]
    private string _LocalizationKey = default(string);

    // Cached reference to TextMeshProUGUI
    TextMeshProUGUI _textMeshPro = default(TextMeshProUGUI);

    // For safe guarding language change
    SystemLanguage _prevLang;

    IDisposable _disposable;
    IDisposable _updateDisposable;

    [Inject]
    ILocalizationManager LocalizationManager;

    [Inject]
    IUpdateManager UpdateManager;

    /// <summary>
    /// Runs on injection and on key change. It subscribes to the key's translation, then for three
    /// update ticks it re-subscribes if the system language changed and re-applies the text.
    /// </summary>
    [Inject]
    void Localize()
    {
        if (!_disposable.IsNull())
        {
            _disposable.Dispose();
        }

        if (!_updateDisposable.IsNull())
        {
            _updateDisposable.Dispose();
        }

        _prevLang = Application.systemLanguage;

        _disposable = LocalizationManager.LocalizeAsObservable(LocalizationKey).Subscribe((text) =>
        {
            Text = text;
        });

        // Counts update ticks; the subscription disposes itself on the third tick.
        int hackUpdateCount = 0;
        _updateDisposable = UpdateManager.UpdateAsObservable().Subscribe(() =>
        {
            // Checks the system language again, so a language change during those ticks loads the
            // new translation.
            if (Application.systemLanguage != _prevLang)
            {
                if (_disposable != null)
                {
                    _disposable.Dispose();
                    _disposable = null;
                }
                _disposable = LocalizationManager.LocalizeAsObservable(LocalizationKey).Subscribe(text => Text = text);

                _prevLang = Application.systemLanguage;
            }

            UpdateTextHack();

            if (++hackUpdateCount > 2)
                _updateDisposable.Dispose();
        });
    }

    public string LocalizationKey
    {
        get
        {
            return _LocalizationKey;
        }
        set
        {
            if (_LocalizationKey != value)
            {
                _LocalizationKey = value;
                Localize();
            }
        }
    }
    void OnDestroy()
    {
        if (!_disposable.IsNull())
        {
            _disposable.Dispose();
        }
    }

    string Text { set => TextMeshPro.text = value; }

    // HACK: when the scene starts the first frame of rendering, the scene will show up empty (which is odd).
    // Even if the text being set is exactly the same as the text in the scene. We're going to hack around
    // this by reading the text off the TMPro object and then setting it to the same value.
    void UpdateTextHack()
    {
        if (TextMeshPro.IsAlive())
        {
            var text = TextMeshPro.text;
            TextMeshPro.text = text;
        }
    }

    TextMeshProUGUI TextMeshPro
    {
        get
        {
            // Gives null once this component is no longer alive; UpdateTextHack checks for that
            // before touching the text.
            if (!this.IsAlive())
                return null;

            // GetComponent is called once and the result is cached; RequireComponent guarantees
            // the component exists.
            if (_textMeshPro.IsNull())
            {
                _textMeshPro = GetComponent<TextMeshProUGUI>();
            }

            return _textMeshPro;
        }
    }

}
