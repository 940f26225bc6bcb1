/*
 * Reports whether a given team is blocked from spawning here, judged against the owning entity's
 * team found in parent objects; with the default flags only the opposing team is blocked.
 */
using UnityEngine;
using Zenject;

[RequireComponent(typeof(ShapeCollider))]
public class SpawnBlocker : MonoBehaviour, ISpawnBlocker
{
  [SerializeField]
  private bool _blockFriendly = false;

  [SerializeField]
  private bool _blockEnemy = true;

  [Inject(Id = FromParents.Identifier)]
  private EntityTeam EntityTeam;

  [Inject]
  private ITeamUtility TeamUtility;

  /// <summary>
  /// The friendly and enemy checks are independent, so setting both flags blocks both teams.
  /// </summary>
  public bool BlocksTeam(Team team)
  {
    if (_blockFriendly && team == Team)
    {
      return true;
    }

    if (_blockEnemy && TeamUtility.GetOtherTeam(Team) == team)
    {
      return true;
    }

    return false;
  }

  private Team Team
  {
    get { return EntityTeam.Team; }
  }
}
