/*
 * Enables this object's ParticleEmitter only while a player proximity subscription reports a
 * player nearby. Start removes the helper if there is no emitter, switches both the emitter and
 * this component off, then subscribes at the object's position.
 */
using UnityEngine;

public class ParticleEmitterVisibilityHelper : MonoBehaviour, IValidate
{
    private ParticleEmitter emitter;
    private PlayerProximityNotifier.Subscription _proximityNotifier;

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private void Validate()
    {
        var c = GetComponent<ParticleEmitter>();

        if (c == null)
        {
            Debug.LogError("ParticleEmitterVisibilityHelper should only be on objects with a ParticleEmitter", this);
            return;
        }

        var components = GetComponents<ParticleEmitterVisibilityHelper>();
        if (components.Length > 1)
        {
            Debug.LogError("ParticleEmitterVisibilityHelper should only be an object once", this);
        }
    }

    void Start()
    {
        emitter = gameObject.GetComponent<ParticleEmitter>();
        if (emitter == null)
        {
            Object.Destroy(this);
            return;
        }

        NearbyPlayerStatusChanged(false);

        _proximityNotifier = new PlayerProximityNotifier.Subscription() { Location = transform.position };
        _proximityNotifier.OnUpdateNearPlayerStatus += NearbyPlayerStatusChanged;

        // The emitter is switched off again after subscribing, so it stays off until a nearby
        // notification arrives.
        if (emitter != null)
        {
            emitter.enabled = false;
        }
    }

    /// <summary>
    /// Also enables or disables this component to match, so while no player is near Update does not
    /// run and the subscription's Location is not refreshed.
    /// </summary>
    void NearbyPlayerStatusChanged(bool nearby)
    {
        if (emitter == null)
            return;

        if(enabled != nearby)
        {
            enabled = nearby;
        }

        // The emitter's state is written only when it differs from the requested state.
        bool emitterEnabled = nearby;
        if (emitterEnabled != emitter.enabled)
        {
            if (emitterEnabled)
            {
                emitter.enabled = true;
            }
            else
                emitter.enabled = false;
        }
    }

    void OnDestroy()
    {
        if (_proximityNotifier != null)
        {
            _proximityNotifier.OnUpdateNearPlayerStatus -= NearbyPlayerStatusChanged;
        }
    }

    void Update()
    {
        if (_proximityNotifier != null)
            _proximityNotifier.Location = transform.position;
    }
}
