/*
 * Connects the HelpshiftSdk to the player's account: Awake installs and registers the SDK once per
 * run through a static flag, and after GameSparksManager is ready it logs the user in again on
 * each display-name change. ShowFAQs passes user id, name and one-based level as custom metadata.
 * Unread counts flow from the didReceiveUnreadMessagesCount callback through a private event into
 * observables from RequestUnreadMessagesCount, which polls the SDK every two seconds while
 * subscribed.
 */
using System;
using System.Collections.Generic;
using Helpshift;
using UnityEngine;
using UniRx;
using Zenject;

public class HelpshiftManager : MonoBehaviour, IHelpshiftManager
{
    [Inject]
    private IGameSparksManager GameSparksManager;

    [Inject]
    private IPlayerLevelManager PlayerLevelManager;

    CompositeDisposable _disposables = new CompositeDisposable();

    public IObservable<Unit> WhenReady()
    {
        return GameSparksManager.WhenReady();
    }

    public void ShowFAQs()
    {
        // https://developers.helpshift.com/unity-sdk/setting-custom-metadata/

        var userData = new Dictionary<string, object>();
        userData.Add("UserId", GameSparksManager.UserId);
        userData.Add("UserName", GameSparksManager.DisplayName);
        userData.Add("Level", (PlayerLevelManager.Level.Value + 1).ToString()); //NOTE: +1 because internally it's zero based.

        var config = new Dictionary<string, object>();
        config.Add("hs-custom-metadata", userData);
        config.Add("showConversationResolutionQuestion", "no");

        Help.showFAQs(config);
    }

    public IObservable<int> RequestUnreadMessagesCount()
    {
        return Observable.Create<int>(
            observer =>
            {
                var safeObserver = new SafeObserver<int>(observer);
                var disposable = new CompositeDisposable();

                Disposable.Create(() =>
                {
                    safeObserver.Clear();
                }).AddTo(disposable);

                // Each subscriber adds its own handler to the event, and only changed counts reach
                // it because didReceiveUnreadMessagesCount filters repeats.
                Observable.FromEvent<int>(
                    e => _onUnreadMessagesCount += e,
                    e => _onUnreadMessagesCount -= e)
                    .Subscribe(count =>
                    {
                        safeObserver.OnNext(count);
                    })
                    .AddTo(disposable);


                // Requests a fresh count every 2 seconds, the first after one interval; disposing
                // the returned CompositeDisposable stops both the polling and the forwarding.
                Observable.Interval(TimeSpan.FromMilliseconds(2000.0))
                    .Subscribe(
                        _ =>
                        {
                            Help.requestUnreadMessagesCount(true);
                        }
                    ).AddTo(disposable);

                return disposable;
            }
        );
    }


    void Awake()
    {
        // The display-name stream is observed only after WhenReady emits, and both subscriptions
        // end in OnDestroy.
        GameSparksManager.WhenReady()
            .Subscribe(_ =>
            {
                GameSparksManager.ObserveDisplayNameChanged().Subscribe(__ =>
                {
                    Login();
                }).AddTo(_disposables);
            }).AddTo(_disposables);

        gameObject.name = "HelpshiftManager";

        // _installed is static, so a second HelpshiftManager skips install and push registration.
        if (!_installed)
        {
            Help.install();
            Help.registerForPush("YOUR_PUSH_SENDER_ID");

            _installed = true;
        }
    }

    void OnDestroy()
    {
        _disposables.Dispose();
    }


    #region Helpshift

    /// <summary>
    /// Fetches the SDK instance on each access instead of keeping it in a field.
    /// </summary>
    HelpshiftSdk Help
    {
        get
        {
            return HelpshiftSdk.getInstance();
        }
    }

    void Login()
    {
        Help.login(GameSparksManager.UserId, GameSparksManager.DisplayName);
    }

    #region Callbacks

    private event Action<int> _onUnreadMessagesCount;

    #region Session

    public void helpshiftSessionBegan()
    {
        DebugLog("helpshiftSessionBegan", null);
    }

    public void helpshiftSessionEnded()
    {
        DebugLog("helpshiftSessionEnded", null);
    }

    #endregion

    #region Conversation

    public void newConversationStarted(string newConversationMessage)
    {
        DebugLog("newConversationStarted", newConversationMessage);
    }

    public void conversationEnded()
    {
        DebugLog("conversationEnded", null);
    }

    #endregion

    #region Data

    int _unreadMessagesCount;

    public void didReceiveUnreadMessagesCount(string countStr)
    {
        int count;
        // Non-numeric input is ignored and equal counts are not raised again; since the field
        // starts at 0, a first count of 0 raises nothing.
        if (int.TryParse(countStr, out count))
        {
            if (count != _unreadMessagesCount)
            {
                _unreadMessagesCount = count;

                if (_onUnreadMessagesCount != null)
                {
                    _onUnreadMessagesCount(count);
                }
            }

        }
    }

    #endregion

    #endregion

    /// <summary>
    /// Calls to this method are dropped unless the DEBUG_LOG symbol is defined, so the callbacks
    /// above log only in such builds.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_LOG")]
    #pragma warning disable
    void DebugLog(string method, object msg)
    {
        Debug.LogFormat("HelpshiftManager.{0}: {1}", method, msg);
    }

    #pragma warning restore

    static bool _installed = false;

    #endregion
}
