/*
 * Runs the settings menu. When injected, it scales the content in, wires named button messages to
 * handlers, and fills the toggles, version, player id, display name and unread badge as each
 * manager becomes ready. Confirm checks a new display name, shows a blocking spinner popup while
 * the server request runs, then closes the menu or shows an info popup. Other messages open
 * credits, FAQ, legal pages or a currency breakdown. _setDisplayNameDisposable is non-null while a
 * rename request is pending, and OnCancel checks it so that the menu does not close during that
 * time. Exit saves audio settings.
 */
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using TransformMessaging;
using System;
using System.Collections.Generic;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Text;

public class SettingsMenuController : MonoBehaviour, IMenuControllerExit
{
  [SerializeField]
  TMP_InputField _inputFieldOwner;
  [SerializeField]
  TextMeshProUGUI _inputField;
  [SerializeField]
  TextMeshProUGUI _placeholder;
  [SerializeField]
  TextMeshProUGUI _versionNumber;
  [SerializeField]
  TextMeshProUGUI _playerId;
  [SerializeField]
  Button _faq;
  [SerializeField]
  Toggle _soundMuteToggle;
  [SerializeField]
  Toggle _musicMuteToggle;
  [SerializeField]
  RectTransform _contents;

  [SerializeField]
  GameObject _unreadMessagesContainer;
  [SerializeField]
  TextMeshProUGUI _unreadMessagesCount;
  [SerializeField]
  GameObject _currencySettingObject;

  /// <summary>
  /// Click sound shared by both mute toggles.
  /// </summary>
  const string kAudio_Toggle = "Audio/AudioBlocks/ui/ui_clickToggle";

  [Inject]
  IInstanceProvider InstanceProvider;
  [Inject]
  IMenuStack MenuStack;
  [Inject(Id = "PopupStack")]
  IMenuStack PopupStack;
  [Inject]
  IApplication Application;
  [Inject]
  IAudioManager AudioManager;
  [Inject]
  IDataFileManager DataFileManager;
  [Inject]
  IGameSparksManager GameSparksManager;
  [Inject]
  ILocalizationManager LocalizationManager;
  [Inject]
  ICurrencyManager CurrencyManager;
  /// <summary>
  /// Optional injection, so this may be absent; the FAQ button is then disabled in InitializeUI and
  /// OnFaq does nothing.
  /// </summary>
  [InjectOptional]
  IHelpshiftManager HelpshiftManager;

  CompositeDisposable _disposables = new CompositeDisposable();
  /// <summary>
  /// Set while a display-name request is in flight and cleared once its result is handled.
  /// </summary>
  private IDisposable _setDisplayNameDisposable;

  /// <summary>
  /// Saving happens inside Do, so it runs only when the caller subscribes to the returned stream
  /// and the audio manager is ready.
  /// </summary>
  public IObservable<Unit> Exit()
  {
    return AudioManager.WhenReady().Do(_ =>
    {
      AudioManager.SaveSettings();
    });
  }

  public void ToggleSoundEffectMute(bool mute)
  {
    AudioManager.SoundEffectMute = mute;
    AudioManager.PlaySFX(kAudio_Toggle, null, 1f);
  }

  public void ToggleMusicMute(bool mute)
  {
    AudioManager.MusicMute = mute;
    AudioManager.PlaySFX(kAudio_Toggle, null, 1f);
  }

  [Inject]
  void OnInject()
  {
    if (_contents.IsAlive())
    {
      _contents.SetLocalScale(0.9f);
      Easing.ObservableEase(Easing.Function.BackEaseOut, 0.2f, 0.9f, 1.0f).Subscribe(f =>
      {
        if (_contents.IsAlive())
        {
          _contents.SetLocalScale(f);
        }
      }).AddTo(_disposables);
    }

    // Merge forwards one emission from the listener setup and one from the completed UI setup, so
    // the callback can run twice. The currency setting is hidden only when the provider returns
    // the concrete GameSparksManager and its country code is not "JP"; if the cast fails, the
    // setting stays visible.
    Observable.Merge(
      InitializeListeners(),
      InitializeUI()
    ).Subscribe(() =>
    {
      var gameSparksManager = InstanceProvider.Get<IGameSparksManager>() as GameSparksManager;
      if (gameSparksManager != null && gameSparksManager.CountryCode != "JP")
      {
        _currencySettingObject.SetActive(false);
      }
    }).AddTo(_disposables);
  }

  IObservable<Unit> InitializeListeners()
  {
    // DoOnSubscribe registers the handlers when the stream is subscribed, before its single unit
    // is emitted; every subscription is added to _disposables.
    return Observable.ReturnUnit().DoOnSubscribe(() =>
    {
      var listener = this.RequireComponent<ObservableListener>();
      new Dictionary<string, Action> {
                { "cancel", OnCancel },
                { "confirm", OnConfirm },
                { "credits", OnCredits },
                { "faq", OnFaq },
                { "licenses", OnLicenses },
                { "privacyPolicy", OnPrivacyPolicy },
                { "termsOfService", OnTermsOfService },
                { "currency", OnCurrency }
            }.ForEach(entry =>
            {
              listener.ObserveMessage(entry.Key).Subscribe(entry.Value).AddTo(_disposables);
            });
    });
  }

  IObservable<Unit> InitializeUI()
  {
    // WhenAll emits once every ready stream has completed, and each Do fills only the part of the
    // UI that depends on that manager.
    return Observable.WhenAll(
      AudioManager.WhenReady().Do(_ =>
        {
          _soundMuteToggle.isOn = AudioManager.SoundEffectMute;
          _musicMuteToggle.isOn = AudioManager.MusicMute;
        }),
      DataFileManager.WhenReady().Do(__ =>
        {
          // The version string needs the data file manager for its manifest short code.
          SetText(_versionNumber, VersionNumber);
        }),
      GameSparksManager.WhenReady().Do(_ =>
        {
          SetText(_playerId, string.Format("UserID: {0}", GameSparksManager.ReadableUserId));
          // The current display name is shown as the placeholder, so leaving the field empty keeps
          // it.
          SetText(_placeholder, GameSparksManager.DisplayName);

          var frontEndGameState = InstanceProvider.Get<IFrontEndGameState>();
          // The unread badge is shown only for a positive count; a missing game state leaves the
          // badge untouched.
          if (frontEndGameState != null)
          {
            int unreadCount = frontEndGameState.UnreadMessagesCount;
            if (unreadCount > 0)
            {
              _unreadMessagesContainer.SetActive(true);
              _unreadMessagesCount.SetText(unreadCount.ToString());
            }
            else
            {
              _unreadMessagesContainer.SetActive(false);
            }
          }
        }),

      LocalizationManager.WhenReady().Do(_ =>
      {
        // The validator is attached only after localization is ready, because OnValidateInput
        // localizes its too-long message.
        _inputFieldOwner.onValidateInput += OnValidateInput;
      }),

      Observable.ReturnUnit().Do(_ =>
      {
        // The FAQ button is disabled when no help manager was injected.
        if (_faq.IsAlive() && !HelpshiftManager.IsAlive())
        {
          _faq.interactable = false;
        }
      })
    );
  }

  private void OnCancel()
  {
    if (_setDisplayNameDisposable == null)
    {
      // Only do this if we're not closing from accepting a display name change.
      if (_contents.IsAlive())
      {
        Easing.ObservableEase(Easing.Function.BackEaseIn, 0.2f, 1.0f, 0.9f).Subscribe(f =>
        {
          if (_contents.IsAlive())
          {
            _contents.SetLocalScale(f);
          }
          if (f <= 0.9f)
          {
            MenuStack.PopMenu();
          }
        }).AddTo(_disposables);
      }
      else
      {
        MenuStack.PopMenu();
      }
    }
  }

  /// <summary>
  /// Only ASCII letters and digits pass, e.g. "Ab3" is true while "Ab_3" and accented letters are
  /// false; an empty string returns true because the loop never runs.
  /// </summary>
  private bool IsAlphanumeric(string str)
  {
    for (int i = 0; i < str.Length; i++)
    {
      var numeric = str[i] >= '0' && str[i] <= '9';
      var upper = str[i] >= 'A' && str[i] <= 'Z';
      var lower = str[i] >= 'a' && str[i] <= 'z';
      if (!numeric && !upper && !lower)
      {
        return false;
      }
    }

    return true;
  }

  private void OnConfirm()
  {
    AudioManager.PlaySFX("Audio/AudioBlocks/ui/ui_clickConfirm", null, 1f);

    // Remove the Unicode control character used for word-wrap control.
    _inputField.text = _inputField.text.Replace("\u200b", string.Empty);

    // An empty name means no rename, so the menu just shrinks and closes.
    if (string.IsNullOrEmpty(_inputField.text))
    {
      if (_contents.IsAlive())
      {
        Easing.ObservableEase(Easing.Function.BackEaseIn, 0.2f, 1.0f, 0.9f).Subscribe(f =>
        {
          if (_contents.IsAlive())
          {
            _contents.SetLocalScale(f);
          }
          if (f <= 0.9f)
          {
            MenuStack.PopMenu();
          }
        }).AddTo(_disposables);
      }
      else
      {
        MenuStack.PopMenu();
      }
    }
    else
    {
      // A name must have at least three characters, all ASCII letters or digits, and any earlier
      // pending request is disposed before a new one starts.
      if (_inputField.text.Length >= 3 && IsAlphanumeric(_inputField.text))
      {
        if (_setDisplayNameDisposable != null)
        {
          _setDisplayNameDisposable.Dispose();
        }
        BlockerPopupController.PopupParams popupParams = new BlockerPopupController.PopupParams { ShowSpinner = true };
        // The blocking spinner is pushed before the request, and the result handler pops it.
        PopupStack.PushMenu("Popups/BlockerPopup", popupParams);
        _setDisplayNameDisposable = GameSparksManager.ObserveSetDisplayName(_inputField.text).Subscribe(result =>
                {
                  // The input shows the name the manager now holds, whether or not the change
                  // succeeded.
                  _inputField.text = GameSparksManager.DisplayName;
                  // When a popup is open, the content shrinks and the top popup, the spinner, is
                  // popped once the ease reaches 0.9.
                  if (PopupStack.Count > 0)
                  {
                    if (_contents.IsAlive())
                    {
                      Easing.ObservableEase(Easing.Function.BackEaseIn, 0.2f, 1.0f, 0.9f).Subscribe(f =>
                      {
                        if (_contents.IsAlive())
                        {
                          _contents.SetLocalScale(f);
                        }
                        if (f <= 0.9f)
                        {
                          PopupStack.PopMenu();
                        }
                      }).AddTo(_disposables);
                    }
                  }
                  // On success the content shrinks again and the whole settings menu closes.
                  if (result == SetDisplayNameResult.Success)
                  {
                    if (_contents.IsAlive())
                    {
                      Easing.ObservableEase(Easing.Function.BackEaseIn, 0.2f, 1.0f, 0.9f).Subscribe(f =>
                      {
                        if (_contents.IsAlive())
                        {
                          _contents.SetLocalScale(f);
                        }
                        if (f <= 0.9f)
                        {
                          MenuStack.PopMenu();
                        }
                      }).AddTo(_disposables);
                    }
                    else
                    {
                      MenuStack.PopMenu();
                    }
                  }
                  else if (result == SetDisplayNameResult.Unavailable)
                  {
                    InfoController.InfoParams infoParams = new InfoController.InfoParams();
                    infoParams.Title = string.Empty;
                    infoParams.Message = LocalizationManager.Localize("display_name_unavailable");
                    // The spinner is popped right away, and the unavailable message is pushed
                    // after the shrink ease finishes.
                    Easing.ObservableEase(Easing.Function.BackEaseIn, 0.2f, 1.0f, 0.9f).Subscribe(f =>
                      {
                        if (f <= 0.9f)
                        {
                          PopupStack.PushMenu("Popups/InfoPopup", infoParams);
                        }
                      }).AddTo(_disposables);
                    PopupStack.PopMenu();
                  }
                  else
                  {
                    // Any result other than Success or Unavailable throws inside the subscription.
                    // The pending field is cleared first, so OnCancel can still close the menu.
                    _setDisplayNameDisposable = null;
                    throw new System.Exception("SetDisplayNameResult == Error");
                  }

                  // Clearing the field after Success or Unavailable lets OnCancel close the menu
                  // again.
                  _setDisplayNameDisposable.Dispose();
                  _setDisplayNameDisposable = null;
                });
      }
      else
      {
        // The message is chosen in order, e.g. "ab" gives too short and "abc!" gives not
        // alphanumeric; a null or empty message shows nothing.
        InfoController.InfoParams infoParams = new InfoController.InfoParams();
        infoParams.Title = string.Empty;
        if (string.IsNullOrEmpty(_inputField.text))
        {
          infoParams.Message = null;
        }
        else if (_inputField.text.Length < 3)
        {
          infoParams.Message = LocalizationManager.Localize("display_name_too_short");
        }
        else if (!IsAlphanumeric(_inputField.text))
        {
          infoParams.Message = LocalizationManager.Localize("display_name_not_alphanumeric");
        }
        else
        {
          infoParams.Message = LocalizationManager.Localize("display_name_unavailable");
        }

        if (!string.IsNullOrEmpty(infoParams.Message))
        {
          // The top popup is popped at once, and the info popup is pushed when the ease reaches
          // its 0.9 end.
          Easing.ObservableEase(Easing.Function.BackEaseIn, 0.2f, 1.0f, 0.9f).Subscribe(f =>
          {
            if (f <= 0.9f)
            {
              PopupStack.PushMenu("Popups/InfoPopup", infoParams);
            }
          }).AddTo(_disposables);
          PopupStack.PopMenu();
        }
      }
    }
  }

  private void OnCredits()
  {
    AudioManager.PlaySFX("Audio/AudioBlocks/ui/ui_clickConfirm", null, 1f);
    PopupStack.PushMenu("Menus/CreditsMenu");
  }

  private void OnFaq()
  {
    AudioManager.PlaySFX("Audio/AudioBlocks/ui/ui_clickConfirm", null, 1f);
    // The FAQ opens only after the help manager reports ready.
    if (HelpshiftManager.IsAlive())
    {
      HelpshiftManager.WhenReady().Subscribe(() =>
      {
        HelpshiftManager.ShowFAQs();
      });
    }
  }

  private void OnLicenses()
  {
    AudioManager.PlaySFX("Audio/AudioBlocks/ui/ui_clickConfirm", null, 1f);
    OpenUrl("settings_url_licenses");
  }

  private void OnPrivacyPolicy()
  {
    AudioManager.PlaySFX("Audio/AudioBlocks/ui/ui_clickConfirm", null, 1f);
    // The privacy page is chosen by device system language; English, French, Italian, German and
    // Spanish have their own pages, and every other language uses the English one.
    switch (UnityEngine.Application.systemLanguage)
    {
      case SystemLanguage.English:
        {
          Application.OpenURL("http://www.elsara.com/privacy-policy-united-kingdom/");
          break;
        }
      case SystemLanguage.French:
        {
          Application.OpenURL("http://www.elsara.com/privacy-policy-france/");
          break;
        }
      case SystemLanguage.Italian:
        {
          Application.OpenURL("http://www.elsara.com/privacy-policy-italy/");
          break;
        }
      case SystemLanguage.German:
        {
          Application.OpenURL("http://www.elsara.com/privacy-policy-germany/");
          break;
        }
      case SystemLanguage.Spanish:
        {
          Application.OpenURL("http://www.elsara.com/privacy-policy-spain/");
          break;
        }
      default:
        {
          Application.OpenURL("http://www.elsara.com/privacy-policy-united-kingdom/");
          break;
        }
    }
  }

  private void OnTermsOfService()
  {
    AudioManager.PlaySFX("Audio/AudioBlocks/ui/ui_clickConfirm", null, 1f);
    TermsOfServicePopupController.TermsOfServiceParams popupParams = new TermsOfServicePopupController.TermsOfServiceParams { IsInitial = false };
    PopupStack.PushMenu("Popups/TermsOfServicePopup", popupParams);
  }

  /// <summary>
  /// Pushes a blocking spinner and requests split currency data; a response that is not valid JSON,
  /// or a request error, only pops the spinner.
  /// </summary>
  private void OnCurrency()
  {
    AudioManager.PlaySFX("Audio/AudioBlocks/ui/ui_clickConfirm", null, 1f);
    BlockerPopupController.PopupParams params_ = new BlockerPopupController.PopupParams { ShowSpinner = true };
    PopupStack.PushMenu("Popups/BlockerPopup", params_, true);
    GameSparksManager.SendRequest("CurrencyManager", "GetSplitClientData").Subscribe(response =>
    {
      JObject token;
      try
      {
        token = JObject.Parse(response);
      }
      catch (Exception)
      {
        PopupStack.PopMenu(true);
        return;
      }
      // The sprite tags show gem and coin icons in the TextMeshPro text beside each amount.
      var freeHardCurrency = "<sprite name=Gem> " + token.TryGetValue("HardCurrencyFree");
      var freeSoftCurrency = "<sprite name=Coin> " + token.TryGetValue("SoftCurrencyFree");
      var paidHardCurrency = "<sprite name=Gem> " + token.TryGetValue("HardCurrencyPaid");
      var paidSoftCurrency = "<sprite name=Coin> " + token.TryGetValue("SoftCurrencyPaid");

      PopupStack.PopMenu(true);
      var infoParams = new InfoController.InfoParams();
      infoParams.Title = LocalizationManager.Localize("settings_currency");
      // Layout is a localized free heading, a line with the gem and coin amounts, a blank line,
      // then the paid heading and its amounts.
      infoParams.Message = "\n" + LocalizationManager.Localize("currency_free") +
        "\n" + freeHardCurrency + "   " + freeSoftCurrency +
        "\n\n" + LocalizationManager.Localize("currency_paid") +
        "\n" + paidHardCurrency + "   " + paidSoftCurrency + "\n";
      infoParams.CloseByTap = true;
      PopupStack.PushMenu("Popups/InfoPopup", infoParams, true);
    }, error =>
    {
      PopupStack.PopMenu(true);
    }).AddTo(_disposables);
  }

  void OpenUrl(string urlKey)
  {
    // The URL is itself a localized string found by key, so each locale can point to its own page.
    Application.OpenURL(LocalizationManager.Localize(urlKey));
  }

  /// <summary>
  /// Skips text components that have already been destroyed.
  /// </summary>
  void SetText(TextMeshProUGUI textObject, string text)
  {
    if (textObject.IsAlive())
    {
      textObject.text = text;
    }
  }

  private char OnValidateInput(string text, int charIndex, char addedChar)
  {
    // With a limit of 12, typing at index 12 shows the too-long popup only if no popup is open, so
    // repeated keystrokes do not stack popups.
    if ((charIndex >= _inputFieldOwner.characterLimit) && (PopupStack.Count == 0))
    {
      PopupStack.PushMenu("Popups/InfoPopup", new InfoController.InfoParams() { Title = string.Empty, Message = LocalizationManager.Localize("display_name_too_long") }, false);
    }

    // Ignore input that exceeds our limit.
    if (charIndex >= _inputFieldOwner.characterLimit)
    {
      // Returning char 0 tells the input field to drop the character.
      return (char)0;
    }

    if (!IsCharValid(addedChar))
    {
      // Characters outside the allowed ranges are replaced with '?' rather than dropped.
      return '?';
    }

    return addedChar;
  }

  private bool IsCharValid(char c)
  {
    int value = (int)c;
    // The space 0x20, the no-break space 0xA0 and the ideographic space 0x3000 all fall outside
    // these ranges, so spaces become '?'; non-ASCII characters accepted here still fail
    // IsAlphanumeric on confirm.
    return
      value >= 0x21 && value <= 0x7E || // Basic Latin
      value >= 0x80 && value <= 0x9F || // Latin-1 Supplement + C1 Control Codes (the bullshit that got us into this mess)
      value >= 0xA1 && value <= 0x4FF || // Basic stuff
      value >= 0x2E80 && value <= 0x2FDF || // CJK Radicals, Kangxi Radicals
      value >= 0x3001 && value <= 0xD7A3; // CJK Symbols & Punctuation, CJK ideographs, Hangul
  }

  void OnDestroy()
  {
    _disposables.Dispose();
    // A pending rename request is tracked outside _disposables, so it is disposed separately.
    if (_setDisplayNameDisposable.IsAlive()) { _setDisplayNameDisposable.Dispose(); }
  }

  /// <summary>
  /// Calls to this method are removed unless the DEBUG_LOG symbol is defined.
  /// </summary>
  [System.Diagnostics.ConditionalAttribute("DEBUG_LOG")]
  void DebugLog(object msg)
  {
    DebugEx.Log(msg);
  }

  string VersionNumber
  {
    get
    {
      string server = PlayerPrefs.GetString("server");

      string env = string.Empty;
      switch (server)
      {
        case "GAMESPARKS_SERVER_DEVELOP": env = "D"; break;
        case "GAMESPARKS_SERVER_INTERNAL": env = "I"; break;
        case "GAMESPARKS_SERVER_EXTERNAL": env = "X"; break;
        case "GAMESPARKS_SERVER_STAGING": env = "S"; break;
        case "GAMESPARKS_SERVER_LIVE": env = "L"; break;
        case "GAMESPARKS_SERVER_COG_LIVE": env = "CL"; break;
        default: env = "_"; break;
      }

      return string.Format("v{0}-{1}:{2}", GetType().Assembly.GetName().Version, DataFileManager.ManifestShortCode, env);
    }
  }
}
