/*
 * Holds an expiry as a Time.time value while running but saves it as seconds remaining, so the
 * timer resumes correctly after a reload where Time.time starts over. A sentinel value marks a
 * timer that was never set and round-trips unchanged.
 */
using UnityEngine;
using System;
using UnityEngine.Serialization;

[Serializable]
public class SavableTimer : ISerializationCallbackReceiver
{
	private const float _invalidExpiration = -864000;

	[SerializeField] private float _secondsToExpiration;

	private float _expirationTime = _invalidExpiration;


	public SavableTimer() { }

	public SavableTimer(float expirationTime)
	{
		this.ExpirationTime = expirationTime;
	}

	public float ExpirationTime
	{
		get { return this._expirationTime; }
		set { this._expirationTime = value; }
	}

	public bool IsValid
	{
		get { return (this._expirationTime != _invalidExpiration); }
	}

	public bool IsExpired
	{
		get { return IsValid && (this.ExpirationTime <= Time.time); }
	}


	public void OnBeforeSerialize()
	{
		if (IsValid)
		{
			// Example: an expiry of 150 at Time.time 100 saves 50; loaded again at Time.time 10,
			// the expiry becomes 60.
			this._secondsToExpiration = this.ExpirationTime - Time.time;
		}
		else
		{
			this._secondsToExpiration = _invalidExpiration;
		}
	}

	public void OnAfterDeserialize()
	{
		if (this._secondsToExpiration == _invalidExpiration)
		{
			this.ExpirationTime = _invalidExpiration;
		}
		else
		{
			this.ExpirationTime = Time.time + this._secondsToExpiration;
		}
	}
}
