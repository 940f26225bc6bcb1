/*
 * Adds a death latch to EntityHealth. The first time health drops below 0.5 it raises a died
 * event, and restores are refused until Resurect clears the latch, raises a resurrected event and
 * heals to full.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

public class EntityHeroHealth : EntityHealth, IEntityHeroHealth
{
	public IObservable<EntityHealthChangeMessage> GetDiedAsObservable() {
		return Observable.FromEvent<EntityHealthChangeMessage>(a => OnDie += a, a => OnDie -= a);
	}
	private event Action<EntityHealthChangeMessage> OnDie;

	public IObservable<EntityHealthChangeMessage> GetResurectedAsObservable() {
		return Observable.FromEvent<EntityHealthChangeMessage>(a => OnResurect += a, a => OnResurect -= a);
	}
	private event Action<EntityHealthChangeMessage> OnResurect;

	private bool _isDead;

	public override bool IsDead {
		get { return base.IsDead || _isDead; }
	}

	public override float CurrentDamage {
		get { return base.CurrentDamage; }
		protected set {
			// The base setter may ignore a tiny change, but the death check still runs on the
			// current health. The latch means OnDie fires once per death.
			base.CurrentDamage = value;
			if (CurrentHealth < 0.5f && !_isDead)
				Die();
		}
	}

	private void Die() {
		_isDead = true;
		EntityHealthChangeMessage msg = new EntityHealthChangeMessage();
		msg.EntityHealth = this;
		msg.AttemptedChange = 0f;
		OnDie.SafeEvaluate(msg);
	}

	/// <summary>
	/// Clears the latch before healing, because the RestoreHealth override would otherwise reject
	/// the heal. Healing by MaxHealth drives damage back to 0.
	/// </summary>
	public void Resurect() {
		_isDead = false;
		EntityHealthChangeMessage msg = new EntityHealthChangeMessage();
		msg.EntityHealth = this;
		msg.AttemptedChange = 0f;
		OnResurect.SafeEvaluate(msg);
		base.RestoreHealth(MaxHealth);
	}

	public override void RestoreHealth(float amount, bool sendPinata = false) {
		if (_isDead) return;
		base.RestoreHealth(amount, sendPinata);
	}
}
