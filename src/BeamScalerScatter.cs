/*
 * Draws a flickering beam from this object toward an ability effect's target hotspot. A countdown
 * turns the mesh on, then shortly afterwards picks a random x/y offset within width and turns the
 * mesh off again. Every frame the object is aimed at the target plus that offset, and the scale
 * object is stretched to the distance.
 */
using UnityEngine;
using Zenject;
using UniRx;

public class BeamScalerScatter : MonoBehaviour
{
    [SerializeField]
    GameObject scaleObject;

    [SerializeField]
    MeshRenderer mesh;

    [SerializeField]
    float scaleRatio = 1.0f;

    [SerializeField]
    float interval = 0.08f;

    [SerializeField]
    float delay = 0.0f;

    [SerializeField]
    float width = 0.3f;

    [SerializeField]
    float intervalDelay = 0.05f;

    [SerializeField]
    GameObject impactObject;

    [Inject(Id = "FromParents")]
    IAbilityEffect AbilityEffect;

    Vector3 _currentOffset;

    private CompositeDisposable _disposables = new CompositeDisposable();

    float timer;

    [Inject]
    void OnInject(IUpdateManager updateManager)
    {
        Debug.LogError("Make this match BeamScaler in implementation with regards to Hotspots");

        updateManager.UpdateAsObservable().Subscribe(_ => OnUpdate()).AddTo(_disposables);

        // With the defaults the first flash waits 0.08 + 0.05 + 0 = 0.13 seconds.
        timer = interval + intervalDelay + delay;
        scaleObject.SetActive(false);
        impactObject.SetActive(false);
    }

    void OnUpdate()
    {
        // Once the scale object is gone, the per-frame subscription is disposed and updates stop.
        if (!scaleObject.IsAlive())
        {
            _disposables.Dispose();
            return;
        }

        scaleObject.SetActive(true);

        if (timer > 0)
        {
            timer -= Time.deltaTime;
            if (timer < 0)
            {
                mesh.enabled = true;
                // Each cycle then lasts interval + intervalDelay; with defaults the mesh shows for
                // about 0.08 of every 0.13 seconds before the jitter step hides it.
                timer = interval + intervalDelay;
            }   

            if (timer < intervalDelay && mesh.enabled == true)
            {
               
                _currentOffset = new Vector3(Random.Range(-width/2, width/2), Random.Range(-width/2, width/2), transform.localPosition.z);

                transform.localPosition = _currentOffset;

                mesh.enabled = false;
            }
        }

        var targetPosition = AbilityEffect.GetTargetHotspot();

        var mag = transform.position.Distance(targetPosition);
        transform.LookAt(targetPosition + _currentOffset);
        scaleObject.transform.localScale = new Vector3(0.15f, 0.15f, mag*scaleRatio);

        // The division shrinks all axes tenfold, so with defaults x and y end at 0.015 and z at
        // distance × scaleRatio / 10.
        scaleObject.transform.localScale = scaleObject.transform.localScale/10;
        
        // Centred halfway along the beam so it spans from this object to the target.
        scaleObject.transform.localPosition = scaleObject.transform.localPosition.WithZ(mag/2);

        if (impactObject != null)
        {
            impactObject.SetActive(true);
            impactObject.transform.localPosition = new Vector3(0, 0, mag);
        }
    }

    void OnDestroy()
    {
        _disposables.Dispose();
    }
}
