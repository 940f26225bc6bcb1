using Pathfinding.RVO;
using UniRx;
using UnityEngine;

/// <summary>
/// Moves a unit towards a target unit or a position through its RVO agent.
/// </summary>
public interface IMover
{
	IRVOAgent Agent { get; }
	RVOController RVOController { get; }
	IGameUnit MoveTarget { get; }
	Vector3? MovePosition { get; }
	float MaxSpeed { get; set; }
	float StoppingDistance { get; }
	bool AllowMovement { get; set; }

	void SetMoveGoal(Vector3? moveGoal);
	void SetMoveGoal(IGameUnit moveGoal);
	void ClearMoveGoal();
	void Stop();
	bool TryMove();
	IObservable<Unit> ObserveMove();
}
