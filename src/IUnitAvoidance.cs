/*
 * Configures RVO avoidance: the unit's layer, the layers it collides with, and whether it avoids
 * others and others avoid it.
 */
using Pathfinding.RVO;

public interface IUnitAvoidance
{
	RVOGameLayer Layer { set; }

	RVOGameLayer CollidesWith { set; }

	bool AvoidOthers { set; }

	bool OthersAvoidThis { set; }
}
