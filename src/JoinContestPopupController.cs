/*
 * Offers the player a contest passed in MenuParams as ContestData: Initialize wires the join and
 * decline buttons, writes the description and schedules an automatic close when the contest's
 * remaining time runs out, all held in _disposables until OnDestroy.
 */
using System;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class JoinContestPopupController : MonoBehaviour, IMenuControllerParameters, IMenuControllerInitialize
{
    [SerializeField]
    Button _joinButton;

    [SerializeField]
    Button _declineButton;

    [SerializeField]
    TextMeshProUGUI _description;

    [Inject] IMenuStack MenuStack;
    [Inject] IContsetManager ContestManager;
    [Inject] ITimerManager TimerManager;
    CompositeDisposable _disposables = new CompositeDisposable();

    public object MenuParams
    {
        get;
        set;
    }

    ContestData Params
    {
        get
        {
            // The as cast yields null for any other type, after which Initialize fails on
            // Params.Name.
            return MenuParams as ContestData;
        }
    }

    public void Initialize()
    {
        _joinButton.OnClickAsObservable().Subscribe(_ => StatrtParticipating()).AddTo(_disposables);
        _declineButton.OnClickAsObservable().Subscribe(_ => Close()).AddTo(_disposables);
        _description.SetText(Params.Name + " has been started! Do you want to participate?");

        TimerManager.ObserveAfter((float)Params.TillEnd().TotalSeconds).Subscribe(_ => Close()).AddTo(_disposables);
    }
    void StatrtParticipating()
    {
        // The popup closes only when the join request emits, so it stays open while the request is
        // pending.
        ContestManager.StartParticipatingInEvent(Params.Id).Subscribe(_ => 
        {
            Close();

        }).AddTo(_disposables);
    }

    void Close()
    {
        MenuStack.PopMenu(false);
    }

    void OnDestroy()
    {
        _disposables.Dispose();
    }
}
