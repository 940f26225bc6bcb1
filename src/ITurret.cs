/*
 * Represents a turret that can be allowed to rotate, aims at a target unit, flashes, and exposes a
 * Hotspot transform.
 */
using UnityEngine;

public interface ITurret
{
    bool AllowRotation { get; set; }

	void SetRotationTarget(IGameUnit targetUnit);

	void Flash();

	Transform Hotspot { get; }
}
