using System;
using UniRx;
using UnityEngine;

public interface IEntityHealth : ITransform
{
	float MaxHealth { get; set; }
	float CurrentHealth { get; }
	bool IsDead { get; }

	void ApplyDamage(float amount, bool sendPinata = false);
	void RestoreHealth(float amount, bool sendPinata = false);
	
	void SetCurrentHealth(float newHealth);

	IObservable<EntityHealthChangeMessage> GetHealthChangedObservable();
	IObservable<EntityHealthChangeMessage> GetHealthWillChangeObservable();
}

/// <summary>
/// AttemptedChange is the requested change in damage as health: negative for damage, positive for
/// healing, before clamping.
/// </summary>
public class EntityHealthChangeMessage
{
	public IEntityHealth EntityHealth;
	public float AttemptedChange;
}
