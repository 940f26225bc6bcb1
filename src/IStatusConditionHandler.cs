/*
 * Applies and removes status conditions of one StatusConditionType on a target GameObject set
 * through Target.
 */
using UnityEngine;


public interface IStatusConditionHandler
{
	StatusConditionType StatusConditionType { get; }

	GameObject Target { set; }

	void AddCondition(StatusConditionParameters parameters);

	void RemoveCondition(StatusConditionParameters parameters);
}
