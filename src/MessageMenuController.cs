/*
 * Shows one queued message as a menu that slides in from the left, rests, and slides out to the
 * right. Initialize must run after MenuParams is set, because it reads the message, colour and
 * sprite from it and parks the text one width off to the left. Enter eases the text to X = 0,
 * completes its returned signal, and then starts a timer that asks MessageQueue to pop the menu.
 * Exit is the second half of the slide, from 0 to one width right.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using TMPro;
using Zenject;

public class MessageMenuController : MonoBehaviour, IMenuControllerEnter, IMenuControllerExit, IMenuControllerParameters, IMenuControllerInitialize
{
    /// <summary>
    /// Payload built by MessageQueue and handed over as MenuParams; Destination is not read
    /// anywhere in this class.
    /// </summary>
    [Serializable]
    public class MessageMenuControllerParams
    {
        public Sprite SpriteAsset;
        public string Message;
        public Transform Destination;
        public Color Color;
    }

    /// <summary>
    /// Seconds for each slide, used by both Enter and Exit.
    /// </summary>
    [SerializeField]
    private float _easingDuration = 0.2f;

    /// <summary>
    /// Seconds the text rests at X = 0 after sliding in, before PopMessage is called.
    /// </summary>
    [SerializeField]
    private float _stayDuration = 1f;

    [SerializeField]
    private Easing.Function _easeIn;

    [SerializeField]
    private Easing.Function _easeOut;

    private Image _image;

    [Inject(Id = "FromChildren")]
    private TextMeshProUGUI Text;

    [Inject]
    private IMessageQueue MessageQueue;

    [Inject]
    private ITimerManager TimerManager;

    #region IMenuControllerParameters implementation
    public object MenuParams { get; set; }
    #endregion

    public void Initialize()
    {
        // Matches the start value of Enter's ease so the first frame does not jump; for a 300-wide
        // text this puts X at -300.
        Text.rectTransform.SetLocalX(-Text.rectTransform.rect.width);
        Text.text = TypedParams.Message;
        Text.color = TypedParams.Color;
        _image = Text.transform.GetComponentInChildren<Image>();
        // The child image is optional; when present, a null sprite hides it instead of showing
        // whatever sprite it had.
        if (_image != null)
        {
            if (TypedParams.SpriteAsset != null)
            {
                _image.sprite = TypedParams.SpriteAsset;
            }
            else
            {
                _image.enabled = false;
            }
        }
    }

    /// <summary>
    /// Slides the text in from the left; once in, it stays for the stay duration and then the
    /// queue pops it.
    /// </summary>
    public IObservable<Unit> Enter()
    {
        // An AsyncSubject replays its final value, so a subscriber that arrives after the slide
        // finished still sees completion.
        var entered = new AsyncSubject<Unit>();
        Easing.ObservableEase(_easeIn, _easingDuration, -Text.rectTransform.rect.width, 0f)
            .Subscribe(x => Text.rectTransform.SetLocalX(x), () =>
            {
                entered.OnNext(Unit.Default);
                entered.OnCompleted();
                // AddTo(this) ties the timer to this object, so destroying the menu early cancels
                // the pop.
                TimerManager.ObserveAfter(_stayDuration).Subscribe(_ => MessageQueue.PopMessage()).AddTo(this);
            })
            .AddTo(this);
        return entered;
    }

    /// <summary>
    /// Slides the text on out to the right.
    /// </summary>
    public IObservable<Unit> Exit()
    {
        // Nothing moves until the caller subscribes; the width is read when Exit is called.
        return Easing.ObservableEase(_easeOut, _easingDuration, 0f, Text.rectTransform.rect.width)
            .Do(x => Text.rectTransform.SetLocalX(x))
            .AsUnitObservable();
    }

    /// <summary>
    /// A MenuParams of another type throws InvalidCastException here; null passes the cast and
    /// fails at the first member access.
    /// </summary>
    private MessageMenuControllerParams TypedParams { get { return (MessageMenuControllerParams) MenuParams; } }
}
