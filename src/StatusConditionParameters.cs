/*
 * Carries one status condition's id and origin point; the origin is serialized through the public
 * _ol_internal field, while the Vector3 property is ignored by JSON.
 */
using Newtonsoft.Json;
using UnityEngine;

public class StatusConditionParameters
{
    public StatusConditionParameters(string statusConditionId, Vector3 originatingLocation)
    {
        StatusConditionId = statusConditionId;
        OriginatingLocation = originatingLocation;
    }

    public string StatusConditionId { get; private set; }

    [JsonIgnore]
    public Vector3 OriginatingLocation
    {
        get { return _ol_internal.Vector; }
        private set { _ol_internal = (JsonVector3)value; }
    }

    public JsonVector3 _ol_internal;
}
