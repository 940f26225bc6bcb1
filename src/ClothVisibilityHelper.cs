/*
 * Turns this object's Cloth simulation on only while a player proximity subscription reports a
 * player nearby. Start removes the helper if there is no Cloth, switches the cloth off, then
 * registers a subscription at the object's position. Update keeps that position current, and
 * OnDestroy unregisters the handler.
 */
using UnityEngine;

public class ClothVisibilityHelper : MonoBehaviour, IValidate
{
    private Cloth cloth;
    private PlayerProximityNotifier.Subscription _proximityNotifier;

    /// <summary>
    /// The Conditional attribute strips calls to Validate outside editor builds; it logs when the
    /// Cloth is missing or the helper is added twice.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private void Validate()
    {
        var c = GetComponent<Cloth>();

        if(c == null)
        {
            Debug.LogError("ClothVisibilityHelper should only be on objects with a Cloth", this);
            return;
        }

        var components = GetComponents<ClothVisibilityHelper>();
        if (components.Length > 1)
        {
            Debug.LogError("ClothVisibilityHelper should only be an object once", this);
        }
    }

    void Start()
    {
        cloth = gameObject.GetComponent<Cloth>();
        if(cloth == null)
        {
            Object.Destroy(this);
            return;
        }

        // The cloth starts disabled until the first nearby notification arrives.
        NearbyPlayerStatusChanged(false);

        _proximityNotifier = new PlayerProximityNotifier.Subscription() { Location = transform.position };
        _proximityNotifier.OnUpdateNearPlayerStatus += NearbyPlayerStatusChanged;
    }

    void NearbyPlayerStatusChanged(bool nearby)
    {
        // This component stays enabled so Update keeps refreshing Location while no player is
        // near.
        enabled = true;

        if (cloth == null)
            return;

        cloth.enabled = nearby;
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
        if(_proximityNotifier != null)
           _proximityNotifier.Location = transform.position;
    }
}
