/*
 * Shows a scrolling credits menu. On injection the contents ease in from scale 0.9 to 1. Once the
 * data cache is ready, the credits text is set and, 0.2 s later, a looping downward scroll starts
 * over the text's extent. A "cancel" message eases the contents back to 0.9 and then pops the
 * menu, or pops at once when there are no contents. OnDestroy disposes all subscriptions and, if
 * the scroll rect exists, its scroll state.
 */
using System;
using UniRx;
using UnityEngine;
using TMPro;
using Zenject;

[RequireComponent(typeof(TransformMessaging.ObservableListener))]
public class CreditsController : MonoBehaviour
{
    [SerializeField] private RectTransform _textObject = null;
    [SerializeField] private RectTransform _scrollPanel = null;
    [SerializeField] private UnityEngine.UI.Extensions.ScrollRectEx _scrollRectEx = null;
    [SerializeField] private RectTransform _contents = null;

    [Inject] private IMenuStack MenuStack;
    [Inject] private ITimerManager TimerManager;
    [Inject] private IFortressDataCache FortressDataCache;

    private CompositeDisposable _disposables = new CompositeDisposable();

    [Inject]
    private void OnInject()
    {
        var messaging = this.RequireComponent<TransformMessaging.ObservableListener>();
        messaging.ObserveMessage("cancel")
            .Subscribe(_ =>
            {
                if (_contents.IsAlive()) {
                    // Eases from 1 to 0.9 over 0.2 s; the pop waits until the eased value reaches
                    // 0.9, the end value.
                    Easing.ObservableEase(Easing.Function.BackEaseIn, 0.2f, 1f, 0.9f).Subscribe(f =>
                    {
                        if (_contents.IsAlive()) {
                            _contents.SetLocalScale(f);
                        }
                        if (f <= 0.9f)
                        {
                            MenuStack.PopMenu(false);
                        }
                    }).AddTo(_disposables);
                }
                else
                {
                    MenuStack.PopMenu(false);
                }
            }).AddTo(_disposables);

        if (_contents.IsAlive()) {
            // The start scale is set before the ease so the contents never show at full size
            // first.
            _contents.SetLocalScale(0.9f);
            Easing.ObservableEase(Easing.Function.BackEaseOut, 0.2f, 0.9f, 1f).Subscribe(f =>
            {
                if (_contents.IsAlive()) {
                    _contents.SetLocalScale(f);
                }
            }).AddTo(_disposables);
        }

        FortressDataCache.WhenReady()
        .Subscribe(_ =>
        {
            // The whole credits text comes from the single fixed-key row.
            string text = FortressDataCache.GetTable<CreditsDataTable>().GetValue("dummyKey").str;
            _textObject.gameObject.GetComponent<TextMeshProUGUI>().SetText(text);
            if (this._scrollRectEx.IsAlive() && _textObject.IsAlive() && _scrollPanel.IsAlive()) {
                this.TimerManager.ObserveAfter(0.2f).Subscribe(__ =>
                {
                    // The scroll distance is the text's offset plus its height; for example y =
                    // -50 and height 800 gives 850.
                    float scrollPosY = Mathf.Abs(_textObject.localPosition.y) + _textObject.GetHeight();
                    _scrollRectEx.ScrollDownLooping(_scrollPanel, scrollPosY);
                }).AddTo(_disposables);
            }
        }).AddTo(_disposables);       
    }

    private void OnDestroy()
    {
        _disposables.Dispose();
        if (_scrollRectEx.IsAlive())
        {
            _scrollRectEx.DisposeScroll();
            _scrollRectEx.DisposeScrollWait();
        }
    }
}
