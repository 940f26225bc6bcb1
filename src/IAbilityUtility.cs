using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Applies ability effects to the units they reach, moves cast points out of areas where they
/// are not allowed, and plays effect audio.
/// </summary>
public interface IAbilityUtility
{
	UniRx.IObservable<ushort> ObserveBasicAttack();
	void ReportBasicAttack(ushort targetId);

	Vector3? PullOutOfNoSpellArea_ForWeapon(Vector3? point);
	Vector3? PullOutOfNoSpellArea_ForCastable(Vector3? point, bool ignoreEnemyGates = false, bool isAI = false);
	Vector3? PullOutOfCollidingArea_ForWeapon(Vector3? point);
	Vector3? PullOutOfCollidingArea_ForCastable(Vector3? point);
	Vector3? PullOutOfNoKnockbackArea(Team unitTeam, Vector3 knockbackOrigin, Vector3? point, Vector3? radialShiftRef);

	IDisposable PlayEffectAudio(AbilityEffectParameters parameters);
	HashSet<IAbilityEffectHandler> UseEffect(IEntity entity, Vector3 position, Quaternion rotation, Vector2[] spawnPositions,
		AbilityEffectParameters parameters, IList<IShape> shapes, HashSet<IAbilityEffectHandler> ignoreList = null);
	List<IAbilityEffectHandler> GetUnitsToApplyTo(IGameUnit CasterUnit, IGameUnit TargetUnit, Team Team,
		EffectAppliesToLocation appliesTo, IList<IShape> shapes);
	AbilityData GetAbilityData(string abilityId);
}
