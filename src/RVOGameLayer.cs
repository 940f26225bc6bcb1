using System;

/// <summary>
/// Avoidance layers, cast to the RVO controller's layer mask: one bit each, clear of the RVO
/// DefaultAgent and DefaultObstacle bits.
/// </summary>
[Flags]
public enum RVOGameLayer
{
	Air = 1 << 2,
	Ground = 1 << 3,
	Hero = 1 << 4,
	Structure = 1 << 5
}
