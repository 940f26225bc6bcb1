using Newtonsoft.Json;
using UnityEngine;

/// <summary> Define parameter for ability effects. </summary>
public class AbilityEffectParameters
{
    /// <summary>
    /// Defaults to 1 so an unset multiplier leaves outgoing damage unchanged.
    /// </summary>
    public float OutgoingDamageMultiplier = 1.0f;
    public float OutgoingDamageAdder;
    public float DeployTime;
    public bool IgnoreSpawnBlock;
    public bool DestroyOnCasterMove;
    public float EffectDuration;

    /// <summary>
    /// Ability ID and effect index are fixed at construction and select which row of ability data
    /// this effect reads.
    /// </summary>
    public AbilityEffectParameters(string abilityId, int effectIndex)
    {
        AbilityID = abilityId;
        EffectIndex = effectIndex;
    }

    /// <summary> Team that from this ability effect unit. </summary>
    public Team Team;

    /// <summary> Ability ID of the ability. </summary>
    public string AbilityID { get; private set; }

    /// <summary> The index of the AbilityEffect to read data from. </summary>
    public int EffectIndex { get; private set; }

    /// <summary> The caster unique identifier. </summary>
    public UniqueIdentifier CasterId;

    /// <summary> The target unique identifier. </summary>
    public UniqueIdentifier TargetId;

    /// <summary>
    /// Vector3 is excluded from JSON; the public JsonVector3 field below carries the value between
    /// clients instead.
    /// </summary>
    [JsonIgnore]
    public Vector3 CasterHotspotLocation
    {
        get { return _chl_internal.Vector; }
        set { _chl_internal = value; }
    }

    public JsonVector3 _chl_internal;

    [JsonIgnore]
    public Vector3 TargetHotspotLocation
    {
        get { return _thl_internal.Vector; }
        set { _thl_internal = value; }
    }

    public JsonVector3 _thl_internal;

    [JsonIgnore]
    public Vector3 TargetLocation
    {
        get { return _tl_internal.Vector; }
        set { _tl_internal = value; }
    }

    public JsonVector3 _tl_internal;
}
