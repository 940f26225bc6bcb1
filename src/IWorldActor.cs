using UnityEngine;

/// <summary>
/// A team's presence in the world: ability effects on it reach the team's units, and it uses
/// abilities at a position.
/// </summary>
public interface IWorldActor : IAbilityEffectHandler
{
	IStatusConditionContainer StatusConditionContainer { get; }
	void UseAbility(string abilityId, Vector3 worldPosition);
}
