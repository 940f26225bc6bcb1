/*
 * Resolves team-specific presentation values. A team's color is read from design data and depends
 * only on whether the team is the local team. The other team and the forward direction are fixed
 * mappings between the two teams.
 */
using UnityEngine;
using Zenject;


public class TeamUtility : ITeamUtility
{
    [Inject]
    private IDesignDataManager DesignDataManager;
    [Inject]
    private IBattleGameState BattleGameState;

    /// <summary>
    /// These are nullable so that the first property read fetches from DesignDataManager and later
    /// reads reuse the stored value.
    /// </summary>
    private Color? _localColorCached = null;
    private Color? _opponentColorCached = null;

    private Color LocalColor
    {
        get
        {
            if (_localColorCached == null)
            {
                _localColorCached = DesignDataManager.GetCachedValue<Color>(kLocalTeamColorKey);
            }
            return _localColorCached.Value;
        }
    }

    private Color OpponentColor
    {
        get
        {
            if (_opponentColorCached == null)
            {
                _opponentColorCached = DesignDataManager.GetCachedValue<Color>(kOpponentTeamColorKey);
            }
            return _opponentColorCached.Value;
        }
    }

    private const string kLocalTeamColorKey = "HealthBar.LocalColor";
    private const string kOpponentTeamColorKey = "HealthBar.OpponentColor";

    public Color ColorForTeam(Team team)
    {
        return team == BattleGameState.LocalTeam ? LocalColor : OpponentColor;
    }

    public Team GetOtherTeam(Team team)
    {
        return team == Team.TeamA ? Team.TeamB : Team.TeamA;
    }

    /// <summary>
    /// TeamA faces negative z and every other team value faces positive z.
    /// </summary>
    public Vector3 TeamForward(Team team)
    {
        return team == Team.TeamA ? -Vector3.forward : Vector3.forward;
    }
}
