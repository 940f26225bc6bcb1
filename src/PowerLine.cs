/*
 * A team's power line on the map. Team maps a serialized flag to TeamA or TeamB, and ServerSide
 * converts the line's client-side placement to a server side through the injected battle state.
 * TurnOff hides the children one at a time, and OnInject or OnDestroy cancel a sequence that is
 * still running.
 */
using UnityEngine;
using Zenject;
using UniRx;
using System;

public class PowerLine : MonoBehaviour
{
    [SerializeField]
    private bool _teamIsA;

    [SerializeField]
    private bool _isOnLeftSideForClient;

    [Inject]
    IBattleState BattleState;

    private const float kOffInterval = 0.2f;
    private bool _turnedOff;
    private IDisposable _offDisposable;

    public PowerLine()
    {
        _turnedOff = false;
    }

    public Team Team
    {
        get
        {
            if (_teamIsA)
            {
                return global::Team.TeamA;
            }

            return global::Team.TeamB;
        }
    }

    public MapSide.ServerSide ServerSide
    {
        get
        {
            if (_isOnLeftSideForClient)
            {
                return this.BattleState.ServerSideForClientSide (MapSide.ClientSide.Left);
            }
                
            return this.BattleState.ServerSideForClientSide(MapSide.ClientSide.Right);
        }
    }

    public void TurnOff()
    {
        // Repeat calls are ignored until OnInject clears the flag.
        if (_turnedOff)
        {
            return;
        }

        _turnedOff = true;

        int childIndex = 0;

        // The first child goes at once, then one more every 0.2 s, so with 5 children the last
        // turns off at 0.8 s; Take stops after childCount ticks, which keeps GetChild within
        // range.
        _offDisposable = Observable
            .Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(kOffInterval))
            .Take (transform.childCount)
            .Subscribe(
                _ => { transform.GetChild(childIndex++).gameObject.SetActive(false); }
            );
    }

    private void Dispose()
    {
        if (_offDisposable != null)
        {
            _offDisposable.Dispose();
            _offDisposable = null;
        }
    }

    [Inject]
    void OnInject()
    {
        // Cancels a pending turn-off before the flag is cleared; children that are already hidden
        // stay hidden.
        Dispose();

        _turnedOff = false;
    }

    private void OnDestroy()
    {
        Dispose();
    }
}
