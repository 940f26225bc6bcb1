using System.Collections.Generic;
using UniRx;

/// <summary>
/// An object responsible for controlling and managing the various status
/// conditions on a game unit or game object.
/// </summary>
public interface IStatusConditionController
{
	/// <summary>
	/// Call ModifyIncomingDamage only after this emits.
	/// </summary>
	IObservable<Unit> WhenReady();

	// Modify the incoming damage a entity takes based on its status conditions.
	float ModifyIncomingDamage(float damage);

	// Return the status conditions that should be applied to basic attack impacts
	// based on the attacking game objects status conditions.
	IEnumerable<string> GetBasicAttackStatusConditionsToApply();
}
