using System.Collections.Generic;

/// <summary>
/// One effect of a status condition: the unit types it applies to and its amount for each.
/// </summary>
public class StatusConditionTypeData
{
	public Dictionary<UnitType, bool> applyTo;
	public Dictionary<UnitType, float> amount;
	public string abilityId;
	public string prefabPath;
	public List<Hotspot> hotspots;
}
