/*
 * Shows the session-terminated popup: it scales its contents in, routes the "faq" message to the
 * optional help manager and the "reconnect" message to a client restart, and ties both
 * subscriptions and the animation to _disposables until OnDestroy.
 */
using UnityEngine;
using Zenject;
using UniRx;
using System;

[RequireComponent(typeof(TransformMessaging.ObservableListener))]
public class SessionTerminatedController : MonoBehaviour
{
    [Inject(Id = "PopupStack")]
    IMenuStack PopupStack;

    [InjectOptional]
    IHelpshiftManager HelpshiftManager;

    [SerializeField]
    UnityEngine.UI.Button _faq;

    [SerializeField]
    RectTransform _contents;

    [Inject]
    IExceptionHandler ExceptionHandler;

    CompositeDisposable _disposables = new CompositeDisposable();

    [Inject]
    void OnInject()
    {
        // The RequireComponent attribute makes Unity add the listener whenever this component is
        // added.
        var listener = this.RequireComponent<TransformMessaging.ObservableListener>();

        listener.ObserveMessage("faq").Subscribe(_ => ShowFaq()).AddTo(_disposables);
        listener.ObserveMessage("reconnect").Subscribe(_ => ExceptionHandler.RestartClient("SessionTerminatedController.cs", true)).AddTo(_disposables);

        if (_contents.IsAlive())
        {
            _contents.SetLocalScale(0.9f);
            Easing.ObservableEase(Easing.Function.BackEaseOut, time: 0.2f, from: 0.9f, to: 1.0f).Subscribe(f => { if (_contents.IsAlive()) _contents.SetLocalScale(f); }).AddTo(_disposables);
        }

        if (_faq != null)
        {
            // The FAQ button is disabled when no help manager is bound, since that manager is
            // injected optionally.
            _faq.interactable = HelpshiftManager != null;
        }
    }

    void ShowFaq()
    {
        HelpshiftManager.ShowFAQs();
    }

    void OnDestroy()
    {
        _disposables.Dispose();
    }
}
