/*
 * Tracks an entity's health as accumulated damage against a maximum and publishes changes through
 * two events. Each change raises a "will change" event before the new value is stored and a
 * "changed" event after. Damage and restore calls also record the resulting health with the batch
 * manager. Damage is reset when the owning Entity initializes.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(Entity))]
[RequireComponent(typeof(AbilityController))]
public class EntityHealth : MonoBehaviour, IEntityHealth
{
	public IObservable<EntityHealthChangeMessage> GetHealthChangedObservable()
	{
		return Observable.FromEvent<EntityHealthChangeMessage>(a => OnHealthChanged += a, a => OnHealthChanged -= a);
	}
	private event Action<EntityHealthChangeMessage> OnHealthChanged;

	public IObservable<EntityHealthChangeMessage> GetHealthWillChangeObservable()
	{
		return Observable.FromEvent<EntityHealthChangeMessage>(a => OnHealthWillChange += a, a => OnHealthWillChange -= a);
	}
	private event Action<EntityHealthChangeMessage> OnHealthWillChange;

	private float _maxHealth = 0.0f; // maximum health of the unit

	public float MaxHealth {
		get { return _maxHealth; }
		set { _maxHealth = value; }
	}

	private float _currentDamage = 0.0f; // model's current damage

	private bool _isDeadEffectenabled;

	public float CurrentHealth {
		// Health is floored and never below 0; for example, max 100 with 37.6 damage gives 62.
		get { return Mathf.Floor(Mathf.Max(0f, MaxHealth - CurrentDamage)); }
	}

	public virtual bool IsDead {
		// Because health is floored to a whole number, this is true only when health is 0.
		get { return CurrentHealth <= 0.1f; }
	}

	/// <summary>
	/// Negative amounts throw, and amounts under 1 (for example 0.9) change nothing. Larger
	/// fractional amounts such as 2.5 are added in full. The record is sent even when the damage
	/// setter ignores the change.
	/// </summary>
	public void ApplyDamage(float amount, bool sendPinata = false) {

		if (amount < 0f)
			throw new ArgumentException("ApplyDamage amount must be positive.", "amount");
		if ((int)(amount) < 1) // Do not record if effect is less than one.
			return;

		this.CurrentDamage += amount;

		BatchManager.RecordHealth(Entity.Identifier, this.CurrentHealth, sendPinata, true);
	}

	public virtual void RestoreHealth(float amount, bool sendPinata = false) {

		if (amount < 0f)
			throw new ArgumentException("RestoreHealth amount must be positive.", "amount");
		if ((int)(amount) < 1) // Do not record if effect is less than one.
			return;

		this.CurrentDamage -= amount;

		BatchManager.RecordHealth(Entity.Identifier, this.CurrentHealth, sendPinata, false);
	}

	/// <summary>
	/// Health above the maximum clamps damage to 0, and health below 0 clamps it to MaxHealth.
	/// Nothing is sent to the batch manager.
	/// </summary>
	public void SetCurrentHealth(float newHealth) {
		CurrentDamage = this.MaxHealth - newHealth;
	}

	public virtual float CurrentDamage {
		get { return _currentDamage; }
		protected set
		{
			// For example, with max 100 and damage 95, setting 105 clamps to 100 and gives
			// AttemptedChange -10. If the stored damage is already 100, a further hit changes it
			// by less than 0.1 and is ignored, so no events fire.
			float newCurrentDamage = Mathf.Clamp(value, 0f, MaxHealth);
			if (_currentDamage - newCurrentDamage > -0.1f && _currentDamage - newCurrentDamage < 0.1f)
				return;
			EntityHealthChangeMessage msg = new EntityHealthChangeMessage();
			msg.EntityHealth = this;
			msg.AttemptedChange = _currentDamage - value;
			OnHealthWillChange.SafeEvaluate(msg);
			_currentDamage = newCurrentDamage;
			OnHealthChanged.SafeEvaluate(msg);
		}
	} // the unit's current damage

	[Inject] IBatchManager BatchManager;
	[Inject(Id = "FromComponent")] IEntity Entity;
	[Inject(Id = "FromComponent")] IAbilityController AbilityController;

	void Awake()
	{
		// Entity runs late listeners immediately, so this reset happens whether or not the entity
		// was already initialized.
		Entity.OnInitialized += Initialize;
	}
	void Initialize(object parameters)
	{
		// Writes the field directly, so no health-change events fire on reset.
		_currentDamage = 0f;
	}
}
