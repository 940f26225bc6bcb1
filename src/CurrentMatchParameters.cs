/*
 * Keeps one current set of match options and loadout ids, copied from a given set and marked valid
 * until cleared.
 */
using UnityEngine;

/// <summary>
/// Match timer, enemy hero, capture point, deck shuffle and intro notifications default to true;
/// the other flags default to false and the loadout ids to null.
/// </summary>
public class BattleMatchParameters {
	public bool UseMatchTimer = true;
	public bool SinglePlayer;
	public bool SpectatorMode;
	public bool IsPlayerInLeague;
	public bool StartFoundedLeagueMatch;
	public bool SpawnEnemyHero = true;
	public bool SpawnCapturePoint = true;
	public bool ShuffleDecks = true;
	public bool InstantCooldown;
	public bool ShowIntroNotifications = true;
	public bool CoresImmortal;
	public string PlayerLoadoutId;
	public string EnemyLoadoutId;
	public bool IsTutorial;
}

public class CurrentMatchParameters : BattleMatchParameters{
	public bool IsValid { get; private set; }

	public CurrentMatchParameters()
	{
	}

	/// <summary>
	/// Only the validity flag is reset; the copied option values stay as they were.
	/// </summary>
	public void Clear()
	{
		IsValid = false;
	}

	public void Update ( BattleMatchParameters rhs )
	{
		IsValid = true;

		// When this check reports rhs as null, default options are copied instead, and the object
		// still becomes valid.
		if (ObjectExtension.IsNull (rhs)) 
		{
			rhs = new BattleMatchParameters ();
		}

		if (rhs.SinglePlayer) {
			Debug.LogWarning ("Current Match Parameter set to SinglePlayer Mode");
		}

		// Each base field is copied here, so a field added to the base class must also be added
		// below or it keeps its old value.
		SinglePlayer = rhs.SinglePlayer;
		SpectatorMode = rhs.SpectatorMode;
		IsPlayerInLeague = rhs.IsPlayerInLeague;
		StartFoundedLeagueMatch = rhs.StartFoundedLeagueMatch;
		UseMatchTimer = rhs.UseMatchTimer;
		SpawnEnemyHero = rhs.SpawnEnemyHero;
		SpawnCapturePoint = rhs.SpawnCapturePoint;
		ShuffleDecks = rhs.ShuffleDecks;
		InstantCooldown = rhs.InstantCooldown;
		ShowIntroNotifications = rhs.ShowIntroNotifications;
		CoresImmortal = rhs.CoresImmortal;
		PlayerLoadoutId = rhs.PlayerLoadoutId;
		EnemyLoadoutId = rhs.EnemyLoadoutId;
		IsTutorial = rhs.IsTutorial;
	}
}
