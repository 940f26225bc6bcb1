/*
 * Connection-lost popup whose button labels and description are picked by the device's system
 * language from strings written into the code, not from a localization manager. OnInject sets
 * these texts, wires the support button to ShowFaq and the ok button to Close, and plays a pop-in
 * scale. The support button is made non-interactive when no help manager was injected, so ShowFaq
 * can only be reached when one exists. Close scales the contents down and pops the popup, and
 * OnDestroy disposes all subscriptions.
 */
using UnityEngine;
using TMPro;
using Zenject;
using UniRx;
using UniRx.Triggers;
using UnityEngine.UI;

public class UnhandledExceptionController : MonoBehaviour {

    [SerializeField]
    Button _faq;

    [SerializeField]
    Button _okButton;

    [SerializeField]
    TextMeshProUGUI _okayText;

    [SerializeField]
    TextMeshProUGUI _faqText;

    [SerializeField]
    TextMeshProUGUI _descriptionText;

    [SerializeField]
    RectTransform _contents;

    [Inject(Id="PopupStack")]
    IMenuStack PopupStack;

    [InjectOptional]
    IHelpshiftManager HelpshiftManager;
    
    /// <summary>
    /// Holds both button subscriptions and every scale easing, so they end together in OnDestroy.
    /// </summary>
    CompositeDisposable _disposables = new CompositeDisposable ();

    [Inject]
    void OnInject()
    {
        // Both labels must be assigned; if either one is missing, neither is set.
        if (_okayText.IsAlive() && _faqText.IsAlive())
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.English:
                    _okayText.SetText("Okay");
                    _faqText.SetText("Support");
                    break;
                case SystemLanguage.French:
                    _okayText.SetText("D'accord");
                    _faqText.SetText("Soutien");
                    break;
                case SystemLanguage.Italian:
                    _okayText.SetText("Va Bene");
                    _faqText.SetText("Supporto");
                    break;
                case SystemLanguage.German:
                    _okayText.SetText("In Ordnung");
                    _faqText.SetText("Unterstützung");
                    break;
                case SystemLanguage.Spanish:
                    _okayText.SetText("Bueno");
                    _faqText.SetText("Apoyo");
                    break;
                case SystemLanguage.Russian:
                    _okayText.SetText("Хорошо");
                    _faqText.SetText("поддержка");
                    break;
                case SystemLanguage.Portuguese:
                    _okayText.SetText("OK");
                    _faqText.SetText("Suporte");
                    break;
                case SystemLanguage.Chinese:
                // All three Chinese variants share one set of strings.
                case SystemLanguage.ChineseSimplified:
                case SystemLanguage.ChineseTraditional:
                    _okayText.SetText("好的");
                    _faqText.SetText("支持");
                    break;
                case SystemLanguage.Japanese:
                    _okayText.SetText("はい");
                    _faqText.SetText("サポート");
                    break;
                case SystemLanguage.Korean:
                    _okayText.SetText("예");
                    _faqText.SetText("고객지원");
                    break;
                // Any language without its own case falls back to the English labels.
                default:
                    _okayText.SetText("Okay");
                    _faqText.SetText("Support");
                    break;
            }
        }

        // Checked on its own, so the description can be set even when the labels are missing.
        if (_descriptionText.IsAlive())
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.English:
                    _descriptionText.SetText("Connection was lost.\nReconnecting...");
                    break;
                case SystemLanguage.French:
                    _descriptionText.SetText("Connexion perdue.\nReconnexion...");
                    break;
                case SystemLanguage.Italian:
                    _descriptionText.SetText("Connessione interrotta.\nRiconnessione in corso…");
                    break;
                case SystemLanguage.German:
                    _descriptionText.SetText("Verbindung abgebrochen.\nVerbinde erneut ...");
                    break;
                case SystemLanguage.Spanish:
                    _descriptionText.SetText("Se perdió la conexión.\nReconectando...");
                    break;
                case SystemLanguage.Russian:
                    _descriptionText.SetText("Соединение потеряно.\nПовторное соединение...");
                    break;
                case SystemLanguage.Portuguese:
                    _descriptionText.SetText("Conexão perdida.\nFalha na reconexão.");
                    break;
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                case SystemLanguage.ChineseTraditional:
                    _descriptionText.SetText("连接已丢失\n正在重新连接...");
                    break;
                case SystemLanguage.Japanese:
                    _descriptionText.SetText("通信が切断されました\n再接続中…");
                    break;
                case SystemLanguage.Korean:
                    _descriptionText.SetText("연결이 두절되었습니다.\n다시 연결 중...");
                    break;
                // Same English fallback as the labels.
                default:
                    _descriptionText.SetText("Connection was lost.\nReconnecting...");
                    break;
            }
        }

        _faq.OnClickAsObservable().Subscribe(_ => ShowFaq()).AddTo (_disposables);
        // Support uses the Button's click event, while ok listens to pointer clicks through the
        // UniRx trigger on the button object.
        _okButton.OnPointerClickAsObservable().Subscribe(_ => Close()).AddTo (_disposables);

        if (_contents.IsAlive())
        {
            // Starting at 0.9 before the ease avoids one frame at full size.
            _contents.SetLocalScale (0.9f);

            Easing.ObservableEase (Easing.Function.BackEaseOut, 0.2f, 0.9f, 1.0f).Subscribe (f => {
                if(_contents.IsAlive())
                {
                    _contents.SetLocalScale(f);
                }
            }).AddTo (_disposables);
        }


        if (_faq != null)
        {
            // Done after subscribing, so the button stays wired but cannot be clicked without a
            // help manager.
            _faq.interactable = HelpshiftManager != null;
        }
    }

    /// <summary>
    /// Scales the contents from 1.0 to 0.9 over 0.2 seconds and pops once the value reaches 0.9; if
    /// the contents are gone it pops at once.
    /// </summary>
    void Close() {

        if(_contents.IsAlive())
        {
            Easing.ObservableEase (Easing.Function.BackEaseIn, 0.2f, 1.0f, 0.9f)
                .Subscribe (f => {
                if(_contents.IsAlive())
                {
                    _contents.SetLocalScale(f);
                }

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

    void ShowFaq()
    {
        // Called without a null check; it relies on the support button being non-interactive when
        // no manager was injected.
        HelpshiftManager.ShowFAQs ();
    }

    void OnDestroy()
    {
        _disposables.Dispose ();
    }
}
