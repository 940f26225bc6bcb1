/*
 * Declares the ability contract: state flags and damage and cooldown modifiers as properties, then
 * queries and commands keyed by ability id string. Events are exposed as UniRx observables.
 */
using UniRx;
using UnityEngine;

/// <summary>
/// Equips and uses a unit's abilities, tracks their cooldowns, and holds the modifiers that status
/// conditions put on them.
/// </summary>
public interface IAbilityController
{
	CompositeDisposable MostRecentAbilityDisposables { get; }
	UniqueIdentifier CasterIdentifierOverride { set; }
	float MaxRange { set; }
	bool UsingAbility { get; }
	bool EffectPending { get; }
	bool AllowAbilityUse { get; set; }

	float CooldownMultiplier { get; set; }
	float OutgoingDamageMultiplier { get; set; }
	float IncomingDamageMultiplier { get; set; }
	float OutgoingDamageAdder { get; set; }
	float LifestealMultiplier { get; set; }

	/// <summary>
	/// These flags are write-only: the interface lets callers set them but gives no way to read
	/// them back.
	/// </summary>
	bool OutgoingDamageMultiplier_IgnoreStructure { set; }
	bool OutgoingDamageMultiplier_IgnoreHero { set; }
	bool OutgoingDamageMultiplier_IgnoreAir { set; }
	bool OutgoingDamageMultiplier_IgnoreGround { set; }
	bool OutgoingDamageAdder_IgnoreStructure { set; }
	bool OutgoingDamageAdder_IgnoreHero { set; }
	bool OutgoingDamageAdder_IgnoreAir { set; }
	bool OutgoingDamageAdder_IgnoreGround { set; }

	bool IsAbilityInstant(string abilityId);
	void EquipAbility(string abilityId);
	void RemoveAbility(string abilityId);
	CanUseCondition CanUseAbility(string abilityId);
	/// <summary>
	/// There are two targeting forms, a unit or a world position. The unit form's third argument is
	/// the source unit, while the position form's third argument is the caster.
	/// </summary>
	void UseAbility(string abilityId, IGameUnit target, IGameUnit sourceGameUnit);
	void UseAbility(string abilityId, Vector3 position, IGameUnit caster);
	void ActivateEmote(string abilityId, bool opponent = false);
	void Interrupt();
	void ForceInterrupt();
	float GetAbilityCooldown(string abilityId);
	float GetAbilityCooldownNormalized(string abilityId);
	void ResetCooldowns();
	void ElongateCooldowns();
	/// <summary>
	/// Emits the id of each ability used. Subscriptions should be disposed like any other UniRx
	/// stream.
	/// </summary>
	IObservable<string> ObserveAbilityUsed();
	IObservable<Unit> GetEmoteUsedObservable();
}
