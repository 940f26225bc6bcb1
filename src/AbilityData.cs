using System.Collections.Generic;

/// <summary>
/// Ability definition: how it is aimed and cast, and the effects it plays.
/// </summary>
public class AbilityData
{
	public string abilityId;
	public AbilityType abilityType;
	public List<AbilityEffectData> abilityEffects;
	public Hotspot casterHotspot;
	public Hotspot targetHotspot;
	public TargetingType targetingType;
	public string animation;
	public string audioBlockPath;
	public bool channeled;
	public float? cooldown;
	public string emoteText;
	public int energyCost;
	public float? interruptDelay;
	public bool raycast;
}
