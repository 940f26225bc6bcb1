/*
 * Defines the health contract shared by plain, forwarding and hero health components. It covers
 * change observables, maximum and current health, the death check and damage, restore and set
 * operations.
 */
using System;
using UniRx;
using UnityEngine.Networking;

public interface IEntityHealth : ITransform
{
    IObservable<EntityHealthChangeMessage> GetHealthWillChangeObservable();
    IObservable<EntityHealthChangeMessage> GetHealthChangedObservable();

    float MaxHealth { get; set; }
    float CurrentHealth { get; }
    bool IsDead { get; }

    void ApplyDamage(float amount, bool sendPinata = false);
    void RestoreHealth(float amount, bool sendPinata = false);
    void SetCurrentHealth(float newHealth);
}

/// <summary>
/// Extends health with died and resurrected notifications and the call that revives a dead hero.
/// </summary>
public interface IEntityHeroHealth : IEntityHealth
{
    IObservable<EntityHealthChangeMessage> GetDiedAsObservable();
    IObservable<EntityHealthChangeMessage> GetResurectedAsObservable();

    void Resurect();
}
