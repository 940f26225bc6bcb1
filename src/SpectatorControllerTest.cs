/*
 * Adds a "startSpectator" console command that looks up a pending match for a fixed player id.
 * Each result pushes the battle intro menu in spectator mode. Dispose ends the command
 * subscription and any lookup still running.
 */
using Zenject;
using System;
using Newtonsoft.Json.Linq;
using UniRx;
using UnityEngine;

  public class SpectatorControllerTest : IDisposable
  {
    [Inject]
    IGameSparksManager GameSparksManager;
    [Inject]
    SmartConsole SmartConsole;
    [Inject]
    IPendingMatchManager PendingMatchManager;
    [Inject]
    IMenuStack MenuStack;

    CompositeDisposable _disposables = new CompositeDisposable();

    [Inject]
    void OnInject()
    {
      SmartConsole.ObserveCommand("startSpectator").Subscribe(_=>CheatStartSpectateMatch()).AddTo(_disposables);
    }

    private void CheatStartSpectateMatch()
    {
      // This a Test User that Exists in Internal.
      string spectatePlayerId = "5af19e1a11686d7373de1c60";

      FindBattleAsSpectator(spectatePlayerId);
    }

    private void FindBattleAsSpectator(string userId)
    {
      // Each result builds fresh match parameters in which only SpectatorMode is set, and pushes
      // the intro menu with the third argument set to false.
      PendingMatchManager.GetPendingMatch(userId).Subscribe(response =>
        {
          var battleParams = new BattleMatchParameters();

          battleParams.SpectatorMode = true;

          BattleIntroController.Parameters _params = new BattleIntroController.Parameters
          {
            BattleMatchParameters = battleParams
          };

          MenuStack.PushMenu("Menus/BattleIntroMenu", _params, false);
        }).AddTo(_disposables);

      return;
    }


    public void Dispose()
    {
    _disposables.Dispose();
    }
  }
