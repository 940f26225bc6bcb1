/*
 * Drives the display-name prompt. On injection it wires the "confirm" message to OnConfirm, fills
 * the placeholder and hooks per-character validation once the managers are ready, and scales the
 * contents from 0.9 up to 1. OnConfirm strips zero-width spaces, requires at least three ASCII
 * letters or digits, and covers the screen with a blocker while the server sets the name; the
 * result either closes this menu, replaces the blocker with an info popup, or throws. Typing goes
 * through OnValidateInput, which drops characters past the limit and turns disallowed ones into
 * '?'. Exit saves audio settings once the audio manager is ready.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;
using UniRx;

public class PromptNameMenuController : MonoBehaviour, IMenuControllerExit
{
    [SerializeField]
    private TMP_InputField _inputFieldOwner;

    [SerializeField]
    private TextMeshProUGUI _inputField;

    [SerializeField]
    private TextMeshProUGUI _placeholder;

    [SerializeField]
    private RectTransform _contents;

    /// <summary>
    /// Holds the in-flight set-name request so a second confirm cancels the first and OnDestroy can
    /// end it.
    /// </summary>
    private System.IDisposable _setDisplayNameDisposable;

    [Inject]
    IMenuStack MenuStack;

    [Inject(Id="PopupStack")]
    IMenuStack PopupStack;

    [Inject]
    IAudioManager AudioManager;

    [Inject]
    IGameSparksManager GameSparksManager;

    [Inject]
    ILocalizationManager LocalizationManager;

    [Inject]
    IUpdateManager UpdateManager;

    private readonly CompositeDisposable _disposables = new CompositeDisposable();

    public IObservable<Unit> Exit()
    {
        // Exit completes only after the audio manager is ready and settings are saved.
        return AudioManager.WhenReady().Do(_ =>
            {
                AudioManager.SaveSettings();
            });
    }

    [Inject]
    void OnInject()
    {
        // Merge starts both setups together; neither waits for the other.
        Observable.Merge(
            InitializeListeners(),
            InitializeUI()
        ).Subscribe().AddTo(_disposables);

        if (_contents.IsAlive())
        {
            _contents.SetLocalScale(0.9f);
            Easing.ObservableEase(Easing.Function.BackEaseOut, 0.2f, 0.9f, 1f).Subscribe(f =>
            {
                if (_contents.IsAlive())
                {                    
                    _contents.SetLocalScale(f);
                }
            }).AddTo(_disposables);
        }
    }

    IObservable<Unit> InitializeListeners()
    {
        // The work sits in DoOnSubscribe, so listeners are wired when the merged subscription
        // starts rather than when this method is called.
        return Observable.ReturnUnit().DoOnSubscribe(() =>
        {
            TransformMessaging.ObservableListener listener = this.RequireComponent<TransformMessaging.ObservableListener>();

            // Each entry maps a transform message to a handler; adding a pair wires another
            // message.
            var messageToListeningAction = new System.Collections.Generic.Dictionary<string, System.Action>()
            {
                { "confirm", OnConfirm },
            };

            foreach (var pair in messageToListeningAction)
            {
                string message = pair.Key;
                var listeningAction = pair.Value;
                listener.ObserveMessage(message).Subscribe(listeningAction).AddTo(_disposables);
            }
        });
    }

    IObservable<Unit> InitializeUI()
    {
        // WhenAll waits for both managers, while each Do runs as soon as its own manager is ready.
        return Observable.WhenAll(
            GameSparksManager.WhenReady().Do(_ =>
            {
                SetText(_placeholder, "?");
            }),
            LocalizationManager.WhenReady().Do(_ =>
            {
                _inputFieldOwner.onValidateInput += OnValidateInput;
            })
            );
    }

    private bool IsAlphanumeric(string str)
    {
        // Accepts only ASCII letters and digits: "Ab1" passes, "é" or "_" fails. An empty string
        // passes, so callers check length separately.
        for (int i = 0; i < str.Length; ++i)
        {            
            bool numeric = (str[i] >= '0' && str[i] <= '9');
            bool upper   = (str[i] >= 'A' && str[i] <= 'Z');
            bool lower   = (str[i] >= 'a' && str[i] <= 'z');

            if( !(numeric || upper || lower) )
            {
                return false;
            }
        }

        return true;
    }

    void OnConfirm()
    {
        AudioManager.PlaySFX("Audio/AudioBlocks/ui/ui_clickConfirm");

        // Zero-width spaces are removed so they neither count toward the length nor fail the
        // alphanumeric test.
        _inputField.text = _inputField.text.Replace("\u200B", string.Empty);

        if(!string.IsNullOrEmpty(_inputField.text) && _inputField.text.Length >= 3 && IsAlphanumeric(_inputField.text))
        {
            if(_setDisplayNameDisposable != null)
            {
                _setDisplayNameDisposable.Dispose();
            }

            // A blocker with a spinner covers the UI until the request answers.
            PopupStack.PushMenu("Popups/BlockerPopup", new BlockerPopupController.PopupParams() { ShowSpinner = true }, false);

            _setDisplayNameDisposable = GameSparksManager.ObserveSetDisplayName(_inputField.text).Subscribe(result =>
            {
                // Shows the name the manager now holds, whatever the result.
                _inputField.text = GameSparksManager.DisplayName;
                    
                // Count above zero means the blocker is still open and can be popped at the end of
                // the shrink.
                if(PopupStack.Count > 0 && _contents.IsAlive())
                {                
                    Easing.ObservableEase(Easing.Function.BackEaseIn, 0.2f, 1f, 0.9f).Subscribe(f =>
                    {
                        if (_contents.IsAlive())
                        {
                            _contents.SetLocalScale(f);
                        }
                        // The ease ends at 0.9, so the pop happens on the final frame. An
                        // unavailable name has its blocker replaced below instead.
                        if(f <= 0.9f && result != SetDisplayNameResult.Unavailable)
                        {
                            PopupStack.PopMenu();
                        }
                    }).AddTo(_disposables);
                }
                // Success shrinks this menu and pops it on the ease's final frame, or pops at once
                // if the contents are gone.
                if(result == SetDisplayNameResult.Success)
                {
                    if(_contents.IsAlive())
                    {
                        Easing.ObservableEase(Easing.Function.BackEaseIn, 0.2f, 1f, 0.9f).Subscribe(f =>
                        {
                            if (_contents.IsAlive())
                            {
                                _contents.SetLocalScale(f);
                            }
                            if(f <= 0.9f)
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
                else if(result == SetDisplayNameResult.Unavailable)
                {
                    var infoParams = new InfoController.InfoParams();
                    infoParams.Title = string.Empty;
                    infoParams.Message = LocalizationManager.Localize("display_name_unavailable");

                    // The info popup replaces the blocker only after the 0.2 s ease finishes.
                    Easing.ObservableEase(Easing.Function.BackEaseIn, 0.2f, 1f, 0.9f).Subscribe(f =>
                    {
                        if(f <= 0.9f)
                        {
                            PopupStack.ReplaceMenu("Popups/InfoPopup", infoParams);
                        }
                    }).AddTo(_disposables);
                }
                else
                {
                    // Any result other than success or unavailable throws from inside the
                    // subscription.
                    throw new System.Exception("SetDisplayNameResult == Error");
                }

                // The request is finished; clearing the reference lets the next confirm start
                // without disposing anything.
                _setDisplayNameDisposable.Dispose();
                _setDisplayNameDisposable = null;

            });
        }
        else
        {
            // Invalid input never reaches the server; the reasons are checked in order, too short
            // before non-alphanumeric.
            var infoParams = new InfoController.InfoParams();
            infoParams.Title = string.Empty; 

            if(_inputField.text.Length < 3)
            {
                infoParams.Message = LocalizationManager.Localize("display_name_too_short");
            }
            else if(!IsAlphanumeric(_inputField.text))
            {
                infoParams.Message = LocalizationManager.Localize("display_name_not_alphanumeric");
            }
            else
            {
                infoParams.Message = LocalizationManager.Localize("display_name_unavailable");
            }

            // Waits for the same 0.2 s ease before pushing the popup, without scaling the
            // contents.
            Easing.ObservableEase(Easing.Function.BackEaseIn, 0.2f, 1f, 0.9f).Subscribe(f =>
            {
                if(f <= 0.9f)
                {
                    PopupStack.PushMenu("Popups/InfoPopup", infoParams, false);
                }
            }).AddTo(_disposables);
        }
    }

    void SetText(TextMeshProUGUI textObject, string text)
    {
        if(textObject.IsAlive())
        {
            textObject.text = text;
        }
    }

    char OnValidateInput(string text, int charIndex, char addedChar)
    {
        // The warning appears only when no popup is open, so repeated keystrokes past the limit do
        // not stack popups.
        if(charIndex >= _inputFieldOwner.characterLimit && PopupStack.Count == 0)
        {
            var infoParams = new InfoController.InfoParams(); 
            infoParams.Title = string.Empty; 
            infoParams.Message = LocalizationManager.Localize("display_name_too_long");
            
            PopupStack.PushMenu("Popups/InfoPopup", infoParams, false);
        }

        if(charIndex >= _inputFieldOwner.characterLimit)
        {
            // Returning '\0' tells the input field to drop the character.
            return '\0';
        }

        if(!IsCharValid(addedChar))
        {
            // A disallowed character becomes '?', which then fails IsAlphanumeric at confirm.
            return '?';
        }

        return addedChar;
    }

    bool IsCharValid(char c)
    {
        
        // Space (32) and other codes outside these ranges are rejected.
        int asciiVal = (int)c;
        return (asciiVal >= 33 && asciiVal <= 126) || // !"#$%&'()*+,-./0123456789:;<=>?@[\]^_`{|}~
            (asciiVal >= 128 && asciiVal <= 159) ||     // The non printable control characters
            (asciiVal >= 161 && asciiVal <= 1279) ||    // Most languages that use utf8 include this range
            (asciiVal >= 0x2E80 && asciiVal <= 0x2FDF) || // CJK radicals
            (asciiVal >= 0x3001 && asciiVal <= 0xD7A3); // CJK symbols, kana, ideographs and Hangul syllables
    }

    void OnDestroy()
    {
        if(_disposables != null)
        {
            _disposables.Dispose();
        }

        if(_setDisplayNameDisposable.IsAlive())
        {
            _setDisplayNameDisposable.Dispose();
        }
    }
}
