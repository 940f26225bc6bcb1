/*
 * Chooses and checks attack targets for a unit that has a transform. TargetPriority sets a float
 * for each UnitType. GetAttackTarget and SetAttackTarget read and write the current target, and
 * the range tests use AttackRange or a range the caller gives.
 */
using UnityEngine;
using System.Collections.Generic;


public interface ITargeter : ITransform
{
	IGameUnit GameUnit { get; }

	float AttackRange { get; set; }

	Dictionary<UnitType, float> TargetPriority { set; } 

	bool IsValidEnemy(IGameUnit unit);

	bool IsValidEnemyWithinRange(IGameUnit unit);

	bool IsValidLocal(IGameUnit unit);

	IGameUnit GetAttackTarget();

	void SetAttackTarget(IGameUnit attackTarget);

	void UpdateAttackTarget();

	bool IsWithinAttackRange(IGameUnit unit);

	int FrontalHindrance(
		Vector3 facingDir,
		float colliderRadius,
		float sensitivity,
		bool detectHeroesAndStructuresOnly);

	bool IsWithinRange(IGameUnit unit, float range);

	Vector3 AttackPositionForTarget(IGameUnit target);

	IGameUnit FindClosestAttackTargetWithinRange(float range);
}
