/*
 * Passes a ConnectionConfig to Unity's static ConnectionConfig.Validate so its settings are
 * checked before use.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Scripting;
public class DiConnectionConfig : IConnectionConfig
{
    public DiConnectionConfig()
    {
    }
    public void Validate(ConnectionConfig config)
    {
        ConnectionConfig.Validate(config);
    }
}
