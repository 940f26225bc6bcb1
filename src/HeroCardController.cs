/*
 * Hero card that holds a serialized hero id. It forwards "use_card" messages through its listener
 * only when contents are assigned, and disposes that forwarding on destroy.
 */
using TransformMessaging;
using UniRx;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(TransformMessaging.ObservableListener))]
public class HeroCardController : MonoBehaviour, IHeroCardController
{
    [SerializeField] private RectTransform _contents = null;
    
    [SerializeField]
    private string _heroId;
    public string HeroId {
        get {
            return _heroId;
        }
        set {
            _heroId = value;
        }
    }

    [Inject] private IFortressDataCache FortressDataCache;
    [Inject] private ITutorialStepManager TutorialStepManager;
    private CompositeDisposable _disposables = new CompositeDisposable();

    [Inject]
    private void OnInject(DecksManagersFactory decksManagersFactory) 
    {
        // Without contents no forwarding is set up, so "use_card" is not passed on.
        if (_contents.IsAlive()) {
            var messaging = this.RequireComponent<ObservableListener>();
            messaging.ForwardMessage("use_card")
                .AddTo(_disposables);
        }
    }

    private void OnDestroy()
    {
        _disposables.Dispose();
    }
}
