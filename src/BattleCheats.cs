/*
 * Adds console commands for battle: end the match as a win, loss or draw, change the time scale,
 * and send chat. Chat that arrives from the network is printed to the console. Injection wires
 * each command to its handler and keeps every subscription in one composite disposable. Dispose
 * releases that disposable and removes the chat handler.
 */
using UnityEngine;
using System;
using UniRx;

using Zenject;

//console cheats for battle
public class BattleCheats : IDisposable
{
    [Inject] private INetworkMessageManager NetworkMessageManager;
    [Inject] private SmartConsole SmartConsole;
    [Inject] private IBattleGameState BattleGameState;
    
    private CompositeDisposable _disposables = new CompositeDisposable();

    /// <summary>
    /// Runs after the injected fields are set, so SmartConsole and NetworkMessageManager are ready
    /// here. Every subscription goes into _disposables, so a single Dispose stops them all.
    /// </summary>
    [Inject]
    public void OnInject()
    {
        SmartConsole.ObserveCommand("say").Subscribe(SayCommand).AddTo(_disposables);
        SmartConsole.ObserveCommand("win").Subscribe(WinCheat).AddTo(_disposables);
        SmartConsole.ObserveCommand("lose").Subscribe(LoseCheat).AddTo(_disposables);
        SmartConsole.ObserveCommand("draw").Subscribe(DrawCheat).AddTo(_disposables);
        SmartConsole.ObserveCommand("timescale").Subscribe(TimeScale).AddTo(_disposables);
        // Incoming "Chat" messages are printed to the console. Dispose removes this handler by
        // passing the same console print method.
        NetworkMessageManager.Subscribe("Chat", Functional.Lambda<string>(SmartConsole.Print));
    }

    public void Dispose()
    {
        _disposables.Dispose();
        NetworkMessageManager.Unsubscribe("Chat", Functional.Lambda<string>(SmartConsole.Print));
    }

    private void WinCheat(string msg)
    {
        SmartConsole.Visible = false;
        // Marks all three opponent structures (both gates and the core) as destroyed. The console
        // is hidden before the match ends.
        BattleGameState.EndMatch(new BattleResultsMenuParams
        {
            opponentLeftGateDestroyed = true,
            opponentRightGateDestroyed = true,
            opponentCoreDestroyed = true
        });
    }

    private void LoseCheat(string msg)
    {
        SmartConsole.Visible = false;
        // The mirror of WinCheat: all three of the local player's structures are marked destroyed.
        BattleGameState.EndMatch(new BattleResultsMenuParams
        {
            myLeftGateDestroyed = true,
            myRightGateDestroyed = true,
            myCoreDestroyed = true
        });
    }

    private void TimeScale(string msg)
    {
        // The handler gets the whole console line. For example, "timescale 0.5" splits into two
        // parts and sets Time.timeScale to 0.5. Any other number of parts only logs the current
        // scale. A second part that is not a number makes float.Parse throw.
        string[] splitString = msg.Split(' ');
        if(splitString.Length != 2)
        {
            Debug.Log(Time.timeScale);
            return;
        }
        Time.timeScale = float.Parse(splitString[1]);
    }

    private void DrawCheat(string msg)
    {
        SmartConsole.Visible = false;
        // A default payload marks no structure as destroyed on either side.
        BattleGameState.EndMatch(new BattleResultsMenuParams());
    }

    private void SayCommand(string msg)
    {
        // The observable returned by Publish is subscribed with no handlers. That subscription
        // stays in _disposables until Dispose.
        NetworkMessageManager.Publish("Chat", msg).Subscribe().AddTo(_disposables);
    }
}
