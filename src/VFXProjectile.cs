/*
 * Moves a projectile effect along its local z axis for a given distance, either straight or along
 * a ballistic arc, then shows an impact object and stops its particles. SetDistanceValue resets
 * position and particles and subscribes OnUpdate to the injected update manager's per-frame
 * stream. Reset and OnDestroy dispose that subscription.
 */
using UniRx;
using UnityEngine;
using Zenject;

public class VFXProjectile : MonoBehaviour
{
    [SerializeField]
    private float time;
    [SerializeField]
    private bool arcing;
    [SerializeField]
    private GameObject impactObject;
    [SerializeField]
    private ParticleSystem[] ClearOnImpact;

    private float velocity;
    private float distance = 3;
    private float distanceTraveled;

    private Vector3 launchVelocity;
    private float gravity;
    private float gravityCurrent;

    private CompositeDisposable _updateDisposable;

    [Inject]
    IUpdateManager UpdateManager;

    public void SetDistanceValue(float value)
    {
        if (!gameObject.activeInHierarchy)
            return;

        // Reset disposes any previous subscription, so repeated calls do not stack per-frame
        // handlers.
        Reset();

        _updateDisposable = new CompositeDisposable();

        UpdateManager.UpdateAsObservable()
            .Subscribe(OnUpdate)
            .AddTo(_updateDisposable);

        distance = value;

        // Speed in units per second: 10 units over a time of 0.5 gives 20.
        velocity = distance / time;

        if ( arcing )
        {
            Vector3 target = transform.localPosition.WithZ( transform.localPosition.z + value );
            // The solver's outputs, launchVelocity and gravity, drive the arc in OnUpdate.
            fts.solve_ballistic_arc_lateral( transform.localPosition, velocity, target, value * 0.5f, out launchVelocity, out gravity );
            gravityCurrent = 0;
        }
    }

    void OnDestroy()
    {
        if (_updateDisposable != null) _updateDisposable.Dispose();
    }

    void Reset()
    {
        if (_updateDisposable != null)
            _updateDisposable.Dispose();

        //Reset all of the particles
        transform.localPosition = Vector3.zero;
        distanceTraveled = 0;
        if (impactObject != null)
        {
            impactObject.SetActive(false);
        }

        SetEmission(true);
    }

    void OnUpdate(Unit _)
    {
        // The subscription stays active after impact, so this branch repeats on each later frame
        // until SetDistanceValue or destruction disposes it.
        if (distanceTraveled > distance)
        {
            if (impactObject != null)
            {
                impactObject.transform.position = transform.position;
                impactObject.SetActive(true);
            }

            SetEmission(false);
            foreach(var ps in ClearOnImpact)
            {
                if(ps == null)
                {
                    Debug.LogError(gameObject+" has null ps entries", gameObject);
                    continue;
                }
                ps.Clear();
            }
        }
        else
        {
            if (!arcing)
            {
                float distanceDelta = velocity * Time.deltaTime;
                distanceTraveled += distanceDelta;

                transform.localPosition = transform.localPosition.WithZ(transform.localPosition.z + distanceDelta);
            }
            else
            {
                float distanceDelta = velocity * Time.deltaTime;
                // Progress still counts straight-line speed, so arcing flights also end after
                // about time seconds.
                distanceTraveled += distanceDelta;

                Vector3 arcDelta = launchVelocity.WithY(launchVelocity.y - gravityCurrent) * Time.deltaTime;

                // Pitches about local X to follow motion in the y-z plane: moving purely along +z
                // gives atan2 of 90° minus 90, so there is no tilt.
                transform.localRotation = Quaternion.AngleAxis(Mathf.Atan2(arcDelta.z, arcDelta.y) * Mathf.Rad2Deg - 90, new Vector3(1, 0, 0));

                transform.localPosition = new Vector3
                (
                    transform.localPosition.x + arcDelta.x,
                    transform.localPosition.y + arcDelta.y,
                    transform.localPosition.z + arcDelta.z
                );

                // Vertical speed is launchVelocity.y minus the accumulated gravity, which grows by
                // gravity × deltaTime each frame.
                gravityCurrent += gravity * Time.deltaTime;
            }
        }
    }

    void SetEmission(bool value)
    {
        var systems = GetComponentsInChildren<ParticleSystem>();

        foreach (var system in systems)
        {
            var emission = system.emission;
            emission.enabled = value;
        }
    }
}
