/*
 * Plays the intro's opening animation as one chained sequence: Concat subscribes to each step only
 * after the previous one completes, and each step's setup is tied to that subscription, so the
 * doors, panels with their effects, versus mark and loading bar appear strictly in turn.
 */
using UniRx;
using UnityEngine;

public partial class BattleIntroController
{
    private const float kVersusEasingDuration = 0.3f;

    /// <summary>
    /// The doors open, then the local panel, the versus mark and the opponent panel ease in one
    /// after another, and the loading bar shows last.
    /// </summary>
    private IObservable<Unit> StartMatchUI()
    {
        return Observable.Concat(
            Observable.ReturnUnit().DoOnSubscribe(OpenDoors),
            EasePlayerPanelIn(_localPlayerData, _vfxPlayerPrefab, _vfxPlayer).DoOnSubscribe(ShowLocalPlayerPanel),
            Easing.ObservableEase(_versusEasing, kVersusEasingDuration)
                .Do(f => _versusText.transform.SetLocalScale(f))
                .AsUnitObservable()
                .DoOnSubscribe(SpawnVersusVfx),
            EasePlayerPanelIn(_opponentPlayerData, _vfxOpponentPrefab, _vfxOpponent).DoOnSubscribe(ShowOpponentPlayerPanel),
            Observable.ReturnUnit().DoOnSubscribe(ShowLoadingBar));
    }

    private IObservable<Unit> EasePlayerPanelIn(PlayerData data, GameObject vfxPrefab, Transform vfxParent)
    {
        return Easing.ObservableEase(data.easing, data.easingDuration)
            .Do(f => data.panelTransform.SetLocalScale(f))
            .AsUnitObservable()
            .DoOnSubscribe(() =>
            {
                // Starts the panel at zero scale so it stays hidden until the ease gives its first
                // value.
                data.panelTransform.SetLocalScale(0);
                // The effect spawns at the parent's position as its child.
                UnityEngine.Object.Instantiate(vfxPrefab, vfxParent.position, Quaternion.identity, vfxParent);
            });
    }
}
