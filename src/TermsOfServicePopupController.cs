/*
 * Terms-of-service popup with links to the terms and privacy pages and accept or deny choices,
 * opened from a popup stack with a TermsOfServiceParams object. Initialize chooses which buttons
 * show from IsInitial and rebuilds the layout. One second later it subscribes to named messages
 * from the ObservableListener. Terms and privacy each open a page chosen by the system language.
 * Accept stores a pending flag and scales the contents down before popping. Deny swaps the text
 * and leaves only the ok button, which unloads and quits the application. Every subscription and
 * easing goes into _disposables, which OnDestroy releases.
 */
using System;
using UnityEngine;
using Zenject;
using UniRx;
using TransformMessaging;
using UnityEngine.UI;

[RequireComponent(typeof(ObservableListener))]
public class TermsOfServicePopupController : MonoBehaviour, IMenuControllerParameters, IMenuControllerInitialize {

    [SerializeField]
    LocalizedTextPro _paragraph1Text;

    [SerializeField]
    GameObject _paragraph2Object;

    [SerializeField]
    Button _termsButton;

    [SerializeField]
    Button _privacyButton;

    [SerializeField]
    Button _denyButton;

    [SerializeField]
    Button _acceptButton;

    [SerializeField]
    Button _okButton;

    [SerializeField]
    Button _closeButton;

    [SerializeField]
    RectTransform _contents;

    [SerializeField]
    RectTransform _backdrop;

    [SerializeField]
    GameObject _paragraphLayoutGroup;

    [SerializeField]
    GameObject _buttonLayoutGroup;

    [Inject]
    ITimerManager TimerManager;

    [Inject]
    IAudioManager AudioManager;

    [Inject]
    ILocalizationManager LocalizationManager;

    [Inject(Id = "PopupStack")]
    IMenuStack PopupStack;

    /// <summary>
    /// Holds the delayed subscription, the message handlers it creates and every scale easing, so
    /// that OnDestroy ends all of them together.
    /// </summary>
    readonly CompositeDisposable _disposables = new CompositeDisposable ();

    readonly string kAudioBlockPath = "Audio/AudioBlocks/ui/ui_focusLoss";

    /// <summary>
    /// A direct cast of MenuParams, so a parameter object of any other type throws an
    /// InvalidCastException, and an unset MenuParams yields null.
    /// </summary>
    TermsOfServiceParams Params
    {
        get {
            return (TermsOfServiceParams)MenuParams;
        }
    }

    public object MenuParams { get; set; }
    public void Initialize ()
    {
        _termsButton.gameObject.SetActive (true);
        _privacyButton.gameObject.SetActive (true);
        // Deny appears only on the first, initial showing; later showings get a close button and a
        // backdrop instead.
        _denyButton.gameObject.SetActive (Params.IsInitial);
        _acceptButton.gameObject.SetActive (true);
        _okButton.gameObject.SetActive (false);
        _closeButton.gameObject.SetActive (!Params.IsInitial);
        _backdrop.gameObject.SetActive (!Params.IsInitial);

        Refresh ();

        // The RequireComponent attribute on the class keeps an ObservableListener on the same
        // object.
        var listener = this.RequireComponent<ObservableListener> ();

        // Handlers are attached only one second after Initialize, so button messages sent before
        // then are not handled.
        TimerManager.ObserveAfter (1.0f).Subscribe (_ => {
            
            listener.ObserveMessage ("terms")
                .Subscribe (__ => {
                    // A language without its own case falls back to the same page as English.
                    switch (Application.systemLanguage) {    
                        case SystemLanguage.English:
                            Application.OpenURL("http://www.publisher.example/terms-of-service-united-kingdom/");
                            break;
                        case SystemLanguage.French:
                            Application.OpenURL("http://www.publisher.example/terms-of-service-france/");
                            break;
                        case SystemLanguage.Italian:
                            Application.OpenURL("http://www.publisher.example/terms-of-service-italy/");
                            break;
                        case SystemLanguage.German:
                            Application.OpenURL("http://www.publisher.example/terms-of-service-germany/");
                            break;
                        case SystemLanguage.Spanish:
                            Application.OpenURL("http://www.publisher.example/terms-of-service-spain/");
                            break;
                        default:
                            Application.OpenURL("http://www.publisher.example/terms-of-service-united-kingdom/");
                            break;
                    }    
                }).AddTo (_disposables);

            listener.ObserveMessage ("privacy")
                .Subscribe (__ => {
                    // Chosen by system language in the same way as the terms page.
                    switch (Application.systemLanguage) {    
                        case SystemLanguage.English:
                            Application.OpenURL("http://www.publisher.example/privacy-policy-united-kingdom/");
                            break;
                        case SystemLanguage.French:
                            Application.OpenURL("http://www.publisher.example/privacy-policy-france/");
                            break;
                        case SystemLanguage.Italian:
                            Application.OpenURL("http://www.publisher.example/privacy-policy-italy/");
                            break;
                        case SystemLanguage.German:
                            Application.OpenURL("http://www.publisher.example/privacy-policy-germany/");
                            break;
                        case SystemLanguage.Spanish:
                            Application.OpenURL("http://www.publisher.example/privacy-policy-spain/");
                            break;
                        default:
                            Application.OpenURL("http://www.publisher.example/privacy-policy-united-kingdom/");
                            break;
                    }    
                }).AddTo (_disposables);

            listener.ObserveMessage ("deny")
                .Subscribe (__ =>
                {
                    OnDeny();
                }).AddTo (_disposables);

            listener.ObserveMessage ("accept")
                .Subscribe (__ =>
                {
                    // Stores 1 under this PlayerPrefs key before the popup closes.
                    PlayerPrefs.SetInt( "termsOfServicePending", 1 );
                    Exit();
                }).AddTo (_disposables);

            listener.ObserveMessage ("ok")
                .Subscribe (__ =>
                {
                    ExitCompletely();
                }).AddTo (_disposables);

        }).AddTo (_disposables);
    }

    /// <summary>
    /// Replaces the text with the denial response and leaves only the ok button, whose handler
    /// leads to ExitCompletely. The null checks let the two paragraph fields stay unassigned.
    /// </summary>
    void OnDeny()
    {
        if(!_paragraph2Object.IsNull())
        {
            _paragraph2Object.SetActive(false);
        }

        if(!_paragraph1Text.IsNull())
        {
            _paragraph1Text.LocalizationKey = "terms_responseToDenial";
        }

        _termsButton.gameObject.SetActive (false);
        _privacyButton.gameObject.SetActive (false);
        _denyButton.gameObject.SetActive (false);
        _acceptButton.gameObject.SetActive (false);
        _okButton.gameObject.SetActive (true);

        Refresh ();
    }

    void Refresh()
    {
        //NOTE: We have to do this to update the content area, for some reason.
        _paragraphLayoutGroup.SetActive (false);
        _paragraphLayoutGroup.SetActive (true);
        // The same off-and-on toggle is applied to the buttons, whose active set is changed by
        // both Initialize and OnDeny.
        _buttonLayoutGroup.SetActive (false);
        _buttonLayoutGroup.SetActive (true);
    }
    
    void Exit()
    {
        AudioManager.PlaySFX (kAudioBlockPath);

        // If the contents are gone, the popup pops at once with no animation.
        if(_contents.IsAlive())
        {
            Easing.ObservableEase (Easing.Function.BackEaseIn, 0.2f, 1.0f, 0.9f)
                .Subscribe (f => {
                if(_contents.IsAlive())
                {
                    _contents.SetLocalScale(f);
                }

                // The ease runs from 1.0 to 0.9 over 0.2 seconds, and the pop waits for the value
                // to reach 0.9, so the scale-down is visible before the popup leaves the stack.
                if(f <= 0.9f)
                {
                    PopupStack.PopMenu(waitForInit: false);
                }

            }).AddTo(_disposables);
        }
        else
        {
            PopupStack.PopMenu(waitForInit: false);
        }
    }

    void ExitCompletely()
    {
        AudioManager.PlaySFX (kAudioBlockPath);

        if(_contents.IsAlive())
        {
            // Shrinks the contents from 1.0 to 0.1 over 0.4 seconds; the timer below uses the same
            // 0.4 seconds, so the unload and quit follow the end of the animation.
            Easing.ObservableEase (Easing.Function.BackEaseIn, 0.4f, 1.0f, 0.1f)
                .Subscribe (f => {
                    if(_contents.IsAlive())
                    {
                        _contents.SetLocalScale(f);
                    }
                }).AddTo(_disposables);

            TimerManager.ObserveAfter(0.4f).Subscribe(_ => {
                // Unloads, then requests quit, then pushes an info popup that has a localized
                // reconnect title and message and cannot be dismissed by a tap.
                Application.Unload();
                Application.Quit();
                var inf = new InfoController.InfoParams {
                    Title =  LocalizationManager.Localize ("error_reconnect_title"),
                    Message = LocalizationManager.Localize ("error_reconnect_fail_appendix"),
                    CloseByTap = false,
                };
                PopupStack.PushMenu("Popups/InfoPopup", inf);
            }).AddTo(_disposables);
        }
        else
        {
            Application.Unload();
            Application.Quit();
            var inf = new InfoController.InfoParams {
                Title =  LocalizationManager.Localize ("error_reconnect_title"),
                Message = LocalizationManager.Localize ("error_reconnect_fail_appendix"),
                CloseByTap = false,
            };
            PopupStack.PushMenu("Popups/InfoPopup", inf);
        }
    }

    /// <summary>
    /// Runs after injection and pops the contents in from 0.9 to 1.0 over 0.2 seconds; setting 0.9
    /// first avoids one frame at full size before the ease starts.
    /// </summary>
    [Inject]
    void OnInject()
    {
        if (_contents.IsAlive())
        {
            _contents.SetLocalScale (0.9f);

            Easing.ObservableEase (Easing.Function.BackEaseOut, 0.2f, 0.9f, 1.0f)
                .Subscribe (f => {
                if(_contents.IsAlive())
                {
                    _contents.SetLocalScale(f);
                }
            }).AddTo (_disposables);
        }        
    }

    void OnDestroy()
    {
        _disposables.Dispose ();
    }

    public class TermsOfServiceParams
    {
        /// <summary>
        /// True gives the first-time prompt with deny; false shows the close button and backdrop
        /// instead.
        /// </summary>
        public bool IsInitial;
    }
}
