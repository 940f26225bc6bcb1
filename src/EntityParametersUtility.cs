/*
 * Converts between the ability effect wire record and AbilityEffectParameters in both directions,
 * copying every field. It also reads a few actor values out of either a string-keyed dictionary or
 * an EntityParameters set. When neither source fits, callers get null or a default value instead
 * of an exception.
 */
using UnityEngine;
using System.Collections.Generic;

public static class EntityParametersUtility
{
    public static AbilityEffectParameters CreateAbilityEffectParameters(AbilityEffectNetworkData networkData)
    {
        var parameters = new AbilityEffectParameters(networkData.AbilityID, networkData.EffectIndex)
        {
            Team = networkData.Team,
            CasterId = new UniqueIdentifier(networkData.CasterId),
            TargetId = new UniqueIdentifier(networkData.TargetId),
            OutgoingDamageMultiplier = networkData.OutgoingDamageMultiplier,
            OutgoingDamageAdder = networkData.OutgoingDamageAdder,
            DeployTime = networkData.DeployTime,
            EffectDuration = networkData.EffectDuration,
            IgnoreSpawnBlock = networkData.IgnoreSpawnBlock,
            DestroyOnCasterMove = networkData.DestroyOnCasterMove,
            CasterHotspotLocation = networkData.CasterHotspotLocation,
            TargetHotspotLocation = networkData.TargetHotspotLocation,
            TargetLocation = networkData.TargetLocation,
        };

        return parameters;
    }

    /// <summary>
    /// Accepts either a ready AbilityEffectParameters, which is returned as is, or an
    /// EntityParameters that holds ability effect data, which is converted. Any other input,
    /// including null, gives null.
    /// </summary>
    public static AbilityEffectParameters CreateAbilityEffectParameters(object parameters)
    {
        if (parameters is AbilityEffectParameters)
        {
            return (AbilityEffectParameters)parameters;
        }

        var entityParameters = parameters as EntityParameters;
        if (entityParameters != null && entityParameters.AbilityEffectNetworkData != null)
        {
            return CreateAbilityEffectParameters(entityParameters.AbilityEffectNetworkData);
        }

        return null;
    }

    public static AbilityEffectNetworkData CreateAbilityEffectNetworkData(AbilityEffectParameters parameters)
    {
        var networkData = new AbilityEffectNetworkData
        {
            Team = parameters.Team,
            AbilityID = parameters.AbilityID,
            EffectIndex = (byte)parameters.EffectIndex,
            CasterId = parameters.CasterId == null ? (ushort)0 : parameters.CasterId._Data,
            TargetId = parameters.TargetId == null ? (ushort)0 : parameters.TargetId._Data,

            OutgoingDamageMultiplier = parameters.OutgoingDamageMultiplier,
            OutgoingDamageAdder = parameters.OutgoingDamageAdder,
            DeployTime = parameters.DeployTime,
            EffectDuration = parameters.EffectDuration,
            IgnoreSpawnBlock = parameters.IgnoreSpawnBlock,
            DestroyOnCasterMove = parameters.DestroyOnCasterMove,
            CasterHotspotLocation = parameters.CasterHotspotLocation,
            TargetHotspotLocation = parameters.TargetHotspotLocation,
            TargetLocation = parameters.TargetLocation,
        };

        return networkData;
    }

    public static Team GetTeam(object parameters)
    {
        return GetParameterValue(parameters, "team", (actorData) => actorData.Team);
    }

    public static string GetUnitId(object parameters)
    {
        return GetParameterValue(parameters, "unitId", (actorData) => actorData.UnitId);
    }

    public static float GetDeployTime(object parameters)
    {
        return GetParameterValue(parameters, "deployTime", (actorData) => actorData.DeployTime);
    }

    /// <summary>
    /// A dictionary input is looked up by key, and the result is cast straight to T, so the stored
    /// value must already be of type T. An EntityParameters input uses its Actor record through
    /// getAction. Anything else, or an EntityParameters without Actor data, returns default(T):
    /// Team's zero value, a null unit id, or 0 for deploy time.
    /// </summary>
    static T GetParameterValue<T>(object parameters, string key, System.Func<ActorNetworkData, T> getAction)
    {
        if (parameters is Dictionary<string, object>)
        {
            return (T)((Dictionary<string, object>)parameters).GetValue(key);
        }

        var entityParameters = parameters as EntityParameters;
        if (entityParameters != null && entityParameters.ActorNetworkData != null)
        {
            return getAction(entityParameters.ActorNetworkData);
        }

        return default(T);
    }
}
