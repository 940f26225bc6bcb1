/*
 * Presents another IEntityHealth as its own by forwarding every property and call to Parent. It
 * re-raises the parent's will-change and changed events through its own observables. Messages
 * therefore still name the parent as their EntityHealth. Assigning Parent moves the forwarding
 * subscriptions, and OnDestroy releases them.
 */
using System;
using UnityEngine;
using UniRx;

public class EntityHealthChild : MonoBehaviour, IEntityHealth
{
	public IEntityHealth Parent {
		get { return _parent; }
		// Assigning the same parent does nothing. A new parent first drops the old subscriptions,
		// then subscribes to the new one. Null leaves nothing subscribed, and the forwarding
		// members would then throw on use.
		set {
			if (_parent == value)
				return;
			_parent = value;
			if (_parentHealthChangedDisposable != null) {
				_parentHealthChangedDisposable.Dispose();
				_parentHealthChangedDisposable = null;
			}
			if (_parent != null) {
				_parentHealthChangedDisposable = new CompositeDisposable();
				Parent.GetHealthChangedObservable().Subscribe(HealthChanged).AddTo(_parentHealthChangedDisposable);
				Parent.GetHealthWillChangeObservable().Subscribe(HealthWillChange).AddTo(_parentHealthChangedDisposable);
			}
		}
	}

	public IObservable<EntityHealthChangeMessage> GetHealthChangedObservable()
	{
		return Observable.FromEvent<EntityHealthChangeMessage>(e => OnHealthChanged += e, e => OnHealthChanged -= e);
	}
	private event Action<EntityHealthChangeMessage> OnHealthChanged;

	public IObservable<EntityHealthChangeMessage> GetHealthWillChangeObservable()
	{
		return Observable.FromEvent<EntityHealthChangeMessage>(e => OnHealthWillChange += e, e => OnHealthWillChange -= e);
	}
	private event Action<EntityHealthChangeMessage> OnHealthWillChange;

	public float MaxHealth {
		get { return Parent.MaxHealth; }
		set { Parent.MaxHealth = value; }
	}

	public float CurrentHealth {
		get { return Parent.CurrentHealth; }
	}

	public bool IsDead {
		get { return Parent.IsDead; }
	}

	public void ApplyDamage(float amount, bool sendPinata = false) {
		Parent.ApplyDamage(amount, sendPinata);
	}

	public void RestoreHealth(float amount, bool sendPinata = false) {
		Parent.RestoreHealth(amount, sendPinata);
	}

	public void SetCurrentHealth(float newHealth) {
		Parent.SetCurrentHealth(newHealth);
	}

	void HealthChanged(EntityHealthChangeMessage msg)
	{
		OnHealthChanged.SafeEvaluate(msg);
	}

	void HealthWillChange(EntityHealthChangeMessage msg)
	{
		OnHealthWillChange.SafeEvaluate(msg);
	}
	private IEntityHealth _parent;
	private CompositeDisposable _parentHealthChangedDisposable;

	void OnDestroy() {
		if (_parentHealthChangedDisposable != null) {
			_parentHealthChangedDisposable.Dispose();
			_parentHealthChangedDisposable = null;
		}
	}
}
