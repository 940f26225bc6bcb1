using System;
using UniRx;
using UnityEngine;

/// <summary>
/// AttemptedChange is the requested change in damage as health: negative for damage, positive for
/// healing, before clamping.
/// </summary>
public class EntityHealthChangeMessage
{
	public IEntityHealth EntityHealth;
	public float AttemptedChange;
}
