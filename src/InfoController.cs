/*
 * Shows a popup with an optional title and message that scales in when injected and, when the
 * player taps, scales out, pops itself off the injected popup stack and fires the caller's
 * continue event. MenuParams must hold an InfoParams before Initialize runs, because Params casts
 * it directly. The tap subscription and both ease animations share _disposables, which OnDestroy
 * disposes.
 */
using System;
using System.Linq;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class InfoController : MonoBehaviour, IMenuControllerParameters, IMenuControllerInitialize
{
    [SerializeField]
    TextMeshProUGUI _title;

    [SerializeField]
    TextMeshProUGUI _message;

    [SerializeField]
    GameObject _titlePanel;

    [SerializeField]
    GameObject _messagePanel;

    [SerializeField]
    RectTransform _contents;

    CompositeDisposable _disposables = new CompositeDisposable();

    /// <summary>
    /// Set on the first accepted tap, so further taps during the 0.2 s close animation do not pop
    /// the stack or fire continue again.
    /// </summary>
    bool _closing;

    [Inject(Id = "PopupStack")] IMenuStack PopupStack;

    const string kAudioBlockPath = "Audio/AudioBlocks/ui/ui_focusLoss";
    [Inject] IAudioManager AudioManager;

    private InfoParams Params { get { return (InfoParams)MenuParams; } }
    public object MenuParams { get; set; }

    public class InfoParams
    {
        public string TitleKey;
        public string Title;
        public string Message;
        public bool CloseByTap = true;
        /// <summary>
        /// Each subscription attaches a handler to _onContinue and disposing it detaches that
        /// handler, which lets callers learn when the popup was dismissed.
        /// </summary>
        public IObservable<Unit> ObserveContinue { get { return Observable.FromEvent(e => _onContinue += e, e => _onContinue -= e); } }
        public event Action _onContinue;
        public void Continue_Internal() { _onContinue.SafeEvaluate(); }
    }

    [Inject]
    void OnInject(ITouchInput TouchInput)
    {
        TouchInput.ObserveTap().Subscribe(_ =>
        {
            // The type check comes first because MenuParams may still be unset or hold another
            // type when a tap arrives; a false CloseByTap leaves the popup open.
            if (MenuParams is InfoParams && Params.CloseByTap && !_closing)
            {
                _closing = true;
                AudioManager.PlaySFX(kAudioBlockPath);
                if (_contents.IsAlive())
                {
                    Easing.ObservableEase(Easing.Function.BackEaseIn, time: 0.2f, from: 1.0f, to: 0.9f).Subscribe(f =>
                    {
                        if (_contents.IsAlive()) _contents.SetLocalScale(f);
                        // The pop and continue run once the eased scale reaches its 0.9 end value,
                        // so the popup leaves only after the shrink finishes.
                        if (f <= 0.9f)
                        {
                            PopupStack.PopMenu(false);
                            Params.Continue_Internal();
                        }
                    }).AddTo(_disposables);
                }
                else
                {
                    PopupStack.PopMenu(false);
                    Params.Continue_Internal();
                }
            }
        }).AddTo(_disposables);

        // The contents start at 90% scale and ease back to full size over 0.2 s.
        if (_contents.IsAlive())
        {
            _contents.SetLocalScale(0.9f);
            Easing.ObservableEase(Easing.Function.BackEaseOut, time: 0.2f, from: 0.9f, to: 1.0f).Subscribe(f => { if (_contents.IsAlive()) _contents.SetLocalScale(f); }).AddTo(_disposables);
        }
    }

    void Update()
    {
        // Rebuilds every child layout each frame so panels resize at once to text set by
        // Initialize or ChangeMessage.
        foreach (var rectTr in transform.GetComponentsInChildren<RectTransform>())
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTr);
        }
    }

    void OnDestroy()
    {
        _disposables.Dispose();
    }

    public void Initialize()
    {
        //Set title
        if (_titlePanel.IsAlive())
        {
            // A null or empty title hides the whole title panel; the message panel follows the
            // same rule below.
            bool active = !string.IsNullOrEmpty(Params.Title);
            _titlePanel.gameObject.SetActive(active);
        }
        if (_title.IsAlive())
        {
            _title.text = Params.Title;
        }

        //Set text
        if (_messagePanel.IsAlive())
        {
            bool active = !string.IsNullOrEmpty(Params.Message);
            _messagePanel.gameObject.SetActive(active);
        }
        if (_message.IsAlive())
        {
            _message.text = Params.Message;
        }
    }

    public void ChangeMessage(string messageText)
    {
        if (_message.IsAlive())
        {
            _message.text = messageText;
        }
    }
}
