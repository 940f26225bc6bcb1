/*
 * Links this component to the tutorial step manager: once the manager reports ready, each value it
 * emits for the configured group name is passed to Enable, and both subscriptions are kept until
 * the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Zenject;

// Shows/hides UI based upon the state of the TutorialStepManager.
public partial class TutorialUI : MonoBehaviour 
{
	[SerializeField] string _UI_GroupName;

	const float kPulseTime = 1.5f;
	const float kPulseCount = 2.0f;
	const float kSheenStart = 0.5f;
	const float kSheenEnd = 1f;
	
	[Inject] IDesignDataManager DesignDataManager;
	[Inject] IUpdateManager UpdateManager;
	[Inject] ITimerManager TimerManager;
	[Inject] IResourceManager ResourceManager;

	[InjectOptional(Id = "FromChildren")] Image Image;

	/// <summary>
	/// Owns both subscriptions, so disposing it in OnDestroy stops further callbacks into this
	/// destroyed object.
	/// </summary>
	CompositeDisposable _disposables = new CompositeDisposable();

	[Inject]
	void OnInject(ITutorialStepManager tutorialStepManager)
	{
		tutorialStepManager.WhenReady().Subscribe(() => 
		{
			tutorialStepManager.ObserveEnableUI(_UI_GroupName).Subscribe(Enable).AddTo(_disposables);
		}).AddTo(_disposables);
	}

	private void OnDestroy()
	{
		_disposables.Dispose();
	}
}
