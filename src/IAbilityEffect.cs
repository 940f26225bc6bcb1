using UniRx;
using UnityEngine;

/// <summary>
/// A spawned ability effect: where its caster and target hotspots are, and its activation.
/// </summary>
public interface IAbilityEffect
{
	Team Team { get; }
	IGameUnit TargetUnit { get; }
	Vector3 TargetHotspotLocation { get; }

	Vector3 GetCasterHotspot();
	Quaternion GetCasterHotspotRotation();
	Vector3 GetTargetHotspot();
	Quaternion GetTargetHotspotRotation();
	IObservable<Unit> Activate();
}
