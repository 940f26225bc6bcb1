/*
 * Holds a set of status conditions along with a shield count and a readiness signal. Observables
 * report each addition and removal. A container can be given a Parent. Public add and remove
 * methods have _Internal counterparts with the same parameters, and Clear empties the set.
 */
using System.Collections.Generic;
using UniRx;

public interface IStatusConditionContainer
{
	int ShieldCount { get; }

	IStatusConditionContainer Parent { set; }

	IEnumerable<StatusConditionParameters> StatusConditions { get; }

	IObservable<Unit> WhenReady();

	IObservable<StatusConditionParameters> OnStatusConditionAdded();

	IObservable<StatusConditionParameters> OnStatusConditionRemoved();

	bool HasStatusCondition(string statusConditionId);

	void AddStatusCondition(StatusConditionParameters parameters);

	void RemoveStatusCondition(StatusConditionParameters parameters);

	void AddStatusCondition_Internal(StatusConditionParameters parameters);

	void RemoveStatusCondition_Internal(StatusConditionParameters parameters);

	void Clear();
}
