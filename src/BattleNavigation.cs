/*
 * Keeps, for each team, a bitmask of pathfinding tags that the team's units may walk on, and
 * raises a per-team event only when that mask changes. OnInject hooks OnUpdate to the update
 * manager, so the check runs every frame. Each frame, a fresh mask is built from the match timer
 * and the state of the foe gates and compared with the one stored in _tagsCache. When they differ,
 * the new mask is stored and the matching event fires. GetTraversableTags reads the stored mask,
 * OnNavigableAreaChangedForTeam exposes the events as observables, and Dispose ends the frame
 * subscription.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zenject;

public class BattleNavigation : IBattleNavigation, IDisposable
{
    /// <summary>
    /// Tag names are built once in the static constructor, so the per-frame mask computation does
    /// no string concatenation. Gate names are the team name followed by "LeftGate" or "RightGate".
    /// </summary>
    private static Dictionary<int, string> kTeamStringCache;
    private static Dictionary<int, string> kTeamLeftGateStringCache;
    private static Dictionary<int, string> kTeamRightGateStringCache;

    /// <summary>
    /// Reused buffer of tag names for MaskForTags. Slots 0 to 2 are overwritten with the current
    /// team's own tags on every calculation, while slot 3 keeps "Middle" for both teams.
    /// </summary>
    private static string[] _maskForTags_cache = {string.Empty, string.Empty, string.Empty, "Middle"};

    static BattleNavigation()
    {
        kTeamStringCache = new Dictionary<int, string> {
            {(int) Team.TeamA, Team.TeamA.ToString ()},
            {(int) Team.TeamB, Team.TeamB.ToString ()},
        };

        kTeamLeftGateStringCache = new Dictionary<int, string> {
            {(int) Team.TeamA, kTeamStringCache [(int) Team.TeamA] + "LeftGate"},
            {(int) Team.TeamB, kTeamStringCache [(int) Team.TeamB] + "LeftGate"},
        };

        kTeamRightGateStringCache = new Dictionary<int, string> {
            {(int) Team.TeamA, kTeamStringCache [(int) Team.TeamA] + "RightGate"},
            {(int) Team.TeamB, kTeamStringCache [(int) Team.TeamB] + "RightGate"},
        };
    }


    /// <summary>
    /// Last mask computed for each team, keyed by the team's int value. It is written only when the
    /// mask changes.
    /// </summary>
    private readonly Dictionary<int, int> _tagsCache = new Dictionary<int, int>();

    [Inject]
    private CurrentMatchParameters CurrentMatchParameters;
    [Inject]
    private IMatchTimer MatchTimer;
    [Inject]
    private IBattleState BattleState;
    [Inject]
    private ITeamUtility TeamUtility;

    private event Action teamATagsChanged;
    private event Action teamBTagsChanged;
    private CompositeDisposable _disposables = new CompositeDisposable();

    public int GetTraversableTags(Team team)
    {
        int value;
        // TryGetValue leaves value at 0 when the team has no entry, so before a team's first
        // differing update its mask reads as empty.
        _tagsCache.TryGetValue((int) team, out value);
        return value;
    }

    public IObservable<Unit> OnNavigableAreaChangedForTeam(Team team)
    {
        // Each call wraps the team's private event, so every subscriber is added to and removed
        // from that event directly.
        if (team == Team.TeamA)
        {
            return Observable.FromEvent(e => teamATagsChanged += e, e => teamATagsChanged -= e);
        }
        if (team == Team.TeamB)
        {
            return Observable.FromEvent(e => teamBTagsChanged += e, e => teamBTagsChanged -= e);
        }
        // Teams other than TeamA and TeamB get a stream that completes without emitting.
        return Observable.Empty<Unit>();
    }

    [Inject]
    private void OnInject(IUpdateManager UpdateManager)
    {
        UpdateManager.UpdateAsObservable().Subscribe(OnUpdate).AddTo(_disposables);
    }

    public void Dispose()
    {
        _disposables.Dispose();
    }

    private void OnUpdate()
    {
        // Both teams are checked every frame, and an event fires only on frames where that team's
        // mask differs from the stored one.
        if (UpdateTeamTraversableTags(Team.TeamA))
        {
            Functional.SafeEvaluate(teamATagsChanged);
        }
        if (UpdateTeamTraversableTags(Team.TeamB))
        {
            Functional.SafeEvaluate(teamBTagsChanged);
        }
    }

    private bool UpdateTeamTraversableTags(Team team)
    {
        var cachedTags = GetTraversableTags(team);
        var calculatedTags = CalculateTraversableTags(team);
        if (cachedTags == calculatedTags)
        {
            return false;
        }
        // The cache is updated before the event fires, so handlers that call GetTraversableTags
        // already see the new mask.
        _tagsCache [(int) team] = calculatedTags;
        return true;
    }

    private int CalculateTraversableTags(Team team)
    {
        // With no active AstarPath there are no tags to resolve, so the mask is 0; a team that had
        // a stored mask then reports a change back to 0.
        if (AstarPath.active == null)
        {
            return 0;
        }

        var teamStr = kTeamStringCache [(int) team];

        // While the match timer is in use and frozen in its countdown, a team may walk only on its
        // own base tag, without its gates or the middle.
        if (MatchTimer.InCountdown && MatchTimer.TimerFrozen && CurrentMatchParameters.UseMatchTimer)
        {
            return AstarPath.active.MaskForTag(teamStr);
        }

        _maskForTags_cache [0] = teamStr;
        _maskForTags_cache [1] = kTeamLeftGateStringCache [(int) team];
        _maskForTags_cache [2] = kTeamRightGateStringCache [(int) team];

        var traversableTags = AstarPath.active.MaskForTags(_maskForTags_cache);

        var foeTeam = TeamUtility.GetOtherTeam(team);
        var foeStr = kTeamStringCache [(int) foeTeam];

        var foeLeftGate = BattleState.GateForTeam(foeTeam, MapSide.ServerSide.Left);
        // A gate missing from BattleState counts as destroyed, just like one whose normalized
        // health is at or below zero.
        var foeLeftGateIsDead = foeLeftGate == null || foeLeftGate.GetCurrentNormalizedHealth() <= 0f;

        var foeRightGate = BattleState.GateForTeam(foeTeam, MapSide.ServerSide.Right);
        var foeRightGateIsDead = foeRightGate == null || foeRightGate.GetCurrentNormalizedHealth() <= 0f;

        var count = 0;

        if (foeLeftGateIsDead)
        {
            traversableTags |= AstarPath.active.MaskForTag(kTeamLeftGateStringCache [(int) foeTeam]);
            ++count;
        }
        if (foeRightGateIsDead)
        {
            traversableTags |= AstarPath.active.MaskForTag(kTeamRightGateStringCache [(int) foeTeam]);
            ++count;
        }
        // The foe's base tag opens as soon as either foe gate falls. For example, with only the
        // foe's left gate dead, the mask is own base, own gates and Middle, plus the foe left gate
        // and foe base; the foe right gate's tag stays closed.
        if (count > 0)
        {
            traversableTags |= AstarPath.active.MaskForTag(foeStr);
        }
        if (count == 2)
        {
            traversableTags |= AstarPath.active.MaskForTag(foeStr);
        }

        return traversableTags;
    }
}
