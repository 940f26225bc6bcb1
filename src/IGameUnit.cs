/*
 * Defines unit categories and the contract each game unit meets. Beyond the transform,
 * ability-effect and hotspot members it inherits, a unit exposes health, velocity, collision
 * radii, identity, authority and streams for its lifecycle.
 */
using System;
using UniRx;
using UnityEngine;
using System.Collections.Generic;

public enum UnitType {
    None,
    Hero,
    Unit,
    MapItem,
    Tower,
    Collectable,
	ChallengeSpawner,
	Structure,
	Ground,
	Air,
}
public interface IGameUnit: ITransform, IAbilityEffectHandler, IHotspotSource {
	IObservable<GameUnitHealthChangedMessage> GetHealthChangedObservable();

	float GetCurrentNormalizedHealth();

	bool GetCapturePointAvailability();

	Vector3 GetVelocity();
	void SetVelocity(Vector3 v);
    void ClearMoveGoal();
    IObservable<Unit> PlayOneShotAnimation(string clipPath);

	float MaxRange { get; }
	float ColliderRadius { get; set; }
	float RVOControllerRadius { get; set; }
	/// <summary>
	/// Each of the two radii has a settable current value and a separate settable _Initial value
	/// declared beside it.
	/// </summary>
	float ColliderRadius_Initial { get; set; }
	float RVOControllerRadius_Initial { get; set; }

	UniqueIdentifier UniqueIdentifier { get; }
	UnitType UnitType { get; }

	bool HasAuthority { get; }

	IEnumerable<string> BasicAttackStatusConditionsToApply { get; }
	IObservable<IGameUnit> GetDespawnObservable();
	IObservable<IGameUnit> GetOnDiedObservable();
}
