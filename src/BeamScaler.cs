/*
 * Stretches a beam object each frame from an ability effect's caster hotspot to its target hotspot
 * and places an impact object at the target. Visuals are hidden at injection and on every entity
 * initialization; Initialize starts a per-frame subscription that despawn or destruction disposes,
 * so the beam restarts on each initialization.
 */
using UnityEngine;
using Zenject;
using UniRx;

public class BeamScaler : MonoBehaviour
{
    [SerializeField]
    GameObject scaleObject;

    [SerializeField]
    GameObject impactObject;

    [Inject(Id = "FromParents")]
    IAbilityEffect AbilityEffect;

    [Inject(Id = "FromParents")]
    IEntity Entity;

    [Inject]
    ITimerManager TimerManager;

    [Inject]
    IUpdateManager UpdateManager;

    [SerializeField]
    float scaleRatio = 1.0f;

    private CompositeDisposable _disposables = new CompositeDisposable();
    
    [Inject]
    void OnInject(IUpdateManager updateManager)
    {
        scaleObject.SetActive(false);
        impactObject.SetActive(false);

        Entity.OnInitialized += Initialize;
        Entity.OnDespawn += Despawn;
    }

    private void Initialize(object parameters)
    {
        scaleObject.SetActive(false);
        impactObject.SetActive(false);

        // A UniRx CompositeDisposable cannot be reused after Dispose, so each initialization needs
        // a fresh one.
        _disposables = new CompositeDisposable();

        this.UpdateManager.UpdateAsObservable().Subscribe(_ => OnUpdate()).AddTo(_disposables);
    }

    private void OnUpdate()
    {
        if (scaleObject == null)
        {
            return;
        }

        scaleObject.SetActive(true);

        var casterPosition = AbilityEffect.GetCasterHotspot();
        var targetPosition = AbilityEffect.GetTargetHotspot();

        var posDelta = targetPosition - casterPosition;
        var mag = posDelta.MagApprox_XZ();

        scaleObject.transform.position = casterPosition;
        scaleObject.transform.LookAt(targetPosition);
        // The beam sits at the XZ midpoint and its z scale is the XZ length times scaleRatio:
        // caster (0,0,0) and target (4,0,3) give about length 5, centre near (2,0,1.5), and z
        // scale 5 × scaleRatio.
        scaleObject.transform.position = (casterPosition + posDelta.NormApprox_XZ() * (mag * 0.5f));
        scaleObject.transform.localScale = Vector3.one.WithZ(mag*scaleRatio);

        if (impactObject != null)
        {
            impactObject.SetActive(true);
            impactObject.transform.position = targetPosition;
        }
    }

    private void Despawn()
    {
         _disposables.Dispose();
    }

    void OnDestroy()
    {
        Despawn();
    }
}
