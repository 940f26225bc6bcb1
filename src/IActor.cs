/// <summary>
/// A battle unit driven by its unit data: basic attacks, decay, and stat rescaling.
/// TryBasicAttack's allowBasicAttack is Actor's lookAtTarget.
/// </summary>
public interface IActor : IGameUnit
{
	string UnitId { get; }
	UnitData UnitData { get; }
	int BatchIndex { get; }
	bool AllowBasicAttack { get; set; }
	bool CanBeTargeted { get; }

	bool TryBasicAttack(IGameUnit target, bool allowBasicAttack = false, bool interruptAbilities = false);
	void TryStartDecay();
	void Replicate(float statMultiplier);
	void RescaleStats(float scaleFactor);
}
