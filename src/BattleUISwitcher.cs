/*
 * Switches the battle screen between two groups of scene objects, the normal battle HUD and the
 * spectator HUD, turning one group on and the other off. Start picks the group from the injected
 * match parameters' spectator flag. After that, the console commands "battleUI" and "spectatorUI"
 * can switch it at runtime. Those console subscriptions are made at injection time and held in a
 * composite disposable, which OnDestroy releases.
 */
using UnityEngine;
using System.Collections.Generic;
using Zenject;
using UniRx;

public class BattleUISwitcher : MonoBehaviour
{
    #region inspector

    [SerializeField] private List<GameObject> _normalBattleUi;
    [SerializeField] private List<GameObject> _spectatorUi;

    #endregion

    [Inject] private SmartConsole SmartConsole;
    [Inject] private CurrentMatchParameters CurrentMatchParameters;

    private readonly CompositeDisposable _disposable = new CompositeDisposable();

    private void Start()
    {
        if (CurrentMatchParameters.SpectatorMode)
        {
            SetSpectatorUI();
        }
        else
        {
            SetNormalUI();
        }
    }

    private void OnDestroy()
    {
        if (_disposable != null)
        {
            _disposable.Dispose();
        }
    }

    [Inject]
    private void OnInject()
    {
        // Subscribed at injection rather than in Start, so the console commands work as soon as
        // the object is injected and stay live until OnDestroy disposes them.
        SmartConsole
            .ObserveCommand("battleUI")
            .Subscribe(_ => SetNormalUI())
            .AddTo(_disposable);

        SmartConsole
            .ObserveCommand("spectatorUI")
            .Subscribe(_ => SetSpectatorUI())
            .AddTo(_disposable);
    }

    private void SetNormalUI()
    {
        foreach (var i in _normalBattleUi)
        {
            // Null entries in either inspector list are skipped, so an empty slot or a missing
            // reference does not stop the rest of the group from switching.
            if (i != null) i.SetActive(true);
        }

        foreach (var i in _spectatorUi)
        {
            if (i != null) i.SetActive(false);
        }
    }

    private void SetSpectatorUI()
    {
        foreach (var i in _normalBattleUi)
        {
            if (i != null) i.SetActive(false);
        }

        foreach (var i in _spectatorUi)
        {
            if (i != null) i.SetActive(true);
        }
    }
}
