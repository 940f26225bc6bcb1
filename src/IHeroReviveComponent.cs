using UnityEngine;

/// <summary>
/// Null is returned when the hero is not waiting to respawn.
/// </summary>
public interface IHeroReviveComponent {
	float? TimeUntilRespawn();
}
