/*
 * Shows and hides a loading overlay with an eased progress fill. Setting Enabled true starts the
 * device activity indicator when a handheld is injected and instantiates the loading prefab. It
 * also collects the prefab's destruction and a per-update OnUpdate subscription in Disposables.
 * Setting Enabled false stops the indicator and assigns null, and the Disposables setter disposes
 * the old group.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using UniRx;

public class LoadingScreenManager : ILoadingScreenManager
{
	private const float kProgressChange = 0.1f;
	private UniRx.CompositeDisposable _disposables_internal;
	private GameObject _created;
	private Image _progressCircle;
	private float _goal = 0.0f;

	public bool Enabled
	{
		// Enabled is derived from the current disposable group, not stored separately.
		get { return Disposables.IsAlive(); }
		set // handle turning on and off the device wheel spinner
		{
			if (Enabled == value)
			{
				return;
			}

			if (!value)
			{
				if (Handheld.IsAlive())
				{
					Handheld.StopActivityIndicator();
				}
				Disposables = null;
			}
			else
			{
				if (Handheld.IsAlive())
				{
					Handheld.StartActivityIndicator();
				}
				var prefab = Resources.Load("Menus/LoadingMenu");
				_created = (GameObject)Object.Instantiate(prefab);

				var imageComponents = _created.GetComponentsInChildren<Image>();
				// Takes the last Image that GetComponentsInChildren returns as the progress
				// circle.
				_progressCircle = imageComponents[imageComponents.Length - 1];

				Disposables = new UniRx.CompositeDisposable(
						UniRx.Disposable.Create(() => Object.Destroy(_created))
					);
				UpdateManager.UpdateAsObservable().Subscribe(OnUpdate).AddTo(Disposables);
			}
		}
	}

	private void OnUpdate()
	{
		if (_progressCircle.IsNull())
		{
			return;
		}
		
		// Moves fillAmount toward _goal by at most 0.1 per update without overshooting, e.g. 0.35
		// toward 0.5 becomes 0.45, then 0.5.
		if (_progressCircle.fillAmount < _goal)
		{
			_progressCircle.fillAmount = Mathf.Min(_progressCircle.fillAmount + kProgressChange, _goal);
		}
		else if (_progressCircle.fillAmount > _goal)
		{
			_progressCircle.fillAmount = Mathf.Max(_progressCircle.fillAmount - kProgressChange, _goal);
		}
	}

	public float Progress
	{
		set
		{
			_goal = (float)value;
			// A goal of zero snaps the fill to empty at once instead of easing down.
			if (_progressCircle.IsAlive() && _goal == 0.0f)
			{
				_progressCircle.fillAmount = 0.0f;
			}
		}
	}

	[InjectOptional]
	private IHandheld Handheld;
	[Inject]
	private IUpdateManager UpdateManager;

	private UniRx.CompositeDisposable Disposables
	{
		get { return _disposables_internal; }
		set
		{
			if (_disposables_internal != null)
			{
				_disposables_internal.Dispose();
				_disposables_internal = null;
			}
			_disposables_internal = value;
		}
	}
}
