/*
 * Maps a team to its color, its opposing team and its forward direction.
 */
using UnityEngine;

public interface ITeamUtility
{
	Color ColorForTeam(Team team);

	Team GetOtherTeam(Team team);
	
	Vector3 TeamForward(Team team);
}
