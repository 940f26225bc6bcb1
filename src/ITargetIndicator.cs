/*
 * Shows a targeting indicator for a targeter with a range, aimed at either a point or a unit, and
 * can clear the target.
 */
using UnityEngine;


public interface ITargetIndicator
{
	void SetTargeter(ITargeter targeter);

	void SetRange(float range);

	void SetTarget(Vector3 target);

	void SetTarget(IGameUnit target);

	void ClearTarget();
}
