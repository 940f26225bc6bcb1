/*
 * Tells whether spawning is blocked for a given team.
 */
using System;


public interface ISpawnBlocker
{
	Boolean BlocksTeam(Team team);
}
