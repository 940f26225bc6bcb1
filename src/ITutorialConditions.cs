/*
 * Gives an observable that signals for a given tutorial trigger condition.
 */
using UniRx;

public interface ITutorialConditions
{
	IObservable<Unit> ObserveTrigger(TutorialTriggerCondition condition);
}
