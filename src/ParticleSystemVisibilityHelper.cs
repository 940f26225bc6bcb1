/*
 * Gates particle emission and AnimatedTextureController playback under a root particle system on
 * two conditions: emission requested through SetEmission, and a player reported nearby by a
 * proximity subscription. UpdateEmission recomputes the combined flag whenever either one changes
 * and applies it to every particle system and animated texture below this object. Static helpers
 * find the root system of a nested hierarchy and check that it carries this helper.
 */
using UnityEngine;

public class ParticleSystemVisibilityHelper : MonoBehaviour, IValidate
{
    [SerializeField]
    private bool startEmitting = true;
    private bool EmissionEnabled;
    /// <summary>
    /// Starts false, so after Start nothing emits until the first nearby notification, whatever
    /// startEmitting says.
    /// </summary>
    private bool ProximityEnabled;

    private PlayerProximityNotifier.Subscription _proximityNotifier;


    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private void Validate()
    {
        var p = GetComponent<ParticleSystem>();
        if (p == null)
        {
            Debug.LogError("ParticleSystemVisibilityHelper should only be on objects with a particlesystem", this);
            return;
        }

        var components = GetComponents<ParticleSystemVisibilityHelper>();
        if (components.Length > 1)
        {
            Debug.LogError("ParticleSystemVisibilityHelper should only be an object once", this);
        }

        var root = FindRootSystem(p);
        var valid = p == root;

        if (!valid)
        {
            Debug.LogError("ParticleSystemVisibilityHelper should be on root particleSystem object", this);
            return;
        }
    }

    /// <summary>
    /// With addIfMissing false, a missing helper is only logged against the root object.
    /// </summary>
    public static void CheckForVisibilityHelper(ParticleSystem testSystem, bool addIfMissing)
    {
        var rootSystem = FindRootSystem(testSystem);

        var helper = rootSystem.GetComponent<ParticleSystemVisibilityHelper>();
        if(helper == null)
        {
            if(addIfMissing)
            {
                rootSystem.gameObject.AddComponent<ParticleSystemVisibilityHelper>();
            }
            else
            {
                Debug.LogError("Missing ParticleSystemVisibilityHelper: "+rootSystem.gameObject.name, rootSystem.gameObject);
            }
        }
        
    }

    /// <summary>
    /// Climbs parents only while each one has a ParticleSystem; for A(system) &gt; B(none) &gt;
    /// C(system) &gt; D(system), starting at D returns C.
    /// </summary>
    public static ParticleSystem FindRootSystem(ParticleSystem testSystem)
    {
        ParticleSystem rootSystem = testSystem;

        while (true)
        {
            var parent = rootSystem.transform.parent;
            if (parent != null)
            {
                var parentSystem = parent.GetComponent<ParticleSystem>();
                if (parentSystem != null)
                {
                    rootSystem = parentSystem;
                    continue;
                }
            }

            break;
        }

        return rootSystem;
    }

    public void SetEmission(bool value)
    {
        EmissionEnabled = value;
        UpdateEmission();
    }

    void Start()
    {
        SetEmission(startEmitting);

        // Location is set once here and is not updated later in this class.
        _proximityNotifier = new PlayerProximityNotifier.Subscription() { Location = transform.position };
        _proximityNotifier.OnUpdateNearPlayerStatus += NearbyPlayerStatusChanged;
    }

    private void NearbyPlayerStatusChanged(bool nearby)
    {
        ProximityEnabled = nearby;
        UpdateEmission();
    }

    void UpdateEmission()
    {
        var shouldTimeElapse = EmissionEnabled && ProximityEnabled;
        // GetComponentsInChildren includes this object and skips inactive children.
        var systems = GetComponentsInChildren<ParticleSystem>();

        foreach (var system in systems)
        {   
            var emission = system.emission;
            emission.enabled = shouldTimeElapse;
        }

        var animatedTextures = GetComponentsInChildren<AnimatedTextureController>();
        foreach (var animatedTexture in animatedTextures)
        {
            // Re-enabling an AnimatedTextureController runs its OnEnable, which restarts its
            // animation from time zero.
            animatedTexture.enabled = shouldTimeElapse;
        }
    }

    void OnDestroy()
    {
        if (_proximityNotifier != null)
        {
            _proximityNotifier.OnUpdateNearPlayerStatus -= NearbyPlayerStatusChanged;
        }
    }
}
