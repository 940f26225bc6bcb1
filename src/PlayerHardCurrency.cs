/*
 * Keeps a label in sync with the player's hard currency. Start writes the value once the currency
 * manager is ready, then follows change messages. Equal or lower values are written directly. An
 * increase plays a sound and spawns a burst prefab; when its Swarm reaches its destination, the
 * label counts from the old value to the new one over 0.2 seconds. When the swarm is destroyed,
 * the label is reset to the manager's current value.
 */
using System;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(TextMeshProUGUI))]
public class PlayerHardCurrency : MonoBehaviour
{
	[SerializeField]
	private GameObject _burstPrefab;

	private const string kAudioBlock_HardCurrency = "Audio/AudioBlocks/ui/ui_currencyAcquiredHard";

	private Swarm _currentSwarm;

	[Inject(Id="FromComponent")]
	private TextMeshProUGUI Text;

	[Inject]
	private IAudioManager AudioManager;

	[Inject]
	private ICurrencyManager CurrencyManager;

	[Inject]
	private IUnityObjectManager UnityObjectManager;

	[Inject]
	private IFrontEndMessageManager FrontEndMessageManager;

	private CompositeDisposable _disposables = new CompositeDisposable();

	public PlayerHardCurrency()
	{
	}

	private void OnDestroy()
	{
		this._disposables.Dispose();
	}

	private void Start()
	{
		this.CurrencyManager.WhenReady().Subscribe<Unit>((Unit _) => this.Text.text = this.CurrencyManager.HardCurrency.Value.ToString()).AddTo(this._disposables);
		this.FrontEndMessageManager.ObserveHardCurrencyChange().Subscribe<Change<int>>((Change<int> change) => {
			if (change.Current > change.Previous)
			{
				// While _currentSwarm is still set from an earlier increase, a further increase
				// only writes the new number and spawns no second burst.
				if (!this._currentSwarm.IsNull())
				{
					this.Text.text = change.Current.ToString();
					return;
				}
				this.AudioManager.PlaySFX("Audio/AudioBlocks/ui/ui_currencyAcquiredHard", null, 1f);
				GameObject gameObject = this.UnityObjectManager.Instantiate(this._burstPrefab, base.transform);
				// The burst is placed at the screen centre in pixels, so a 1920 by 1080 screen
				// gives (960, 540).
				gameObject.transform.position = new Vector3((float)Screen.width / 2f, (float)Screen.height / 2f, 0f);
				gameObject.transform.localScale = Vector3.one;
				this._currentSwarm = gameObject.GetComponentInChildren<Swarm>();
				if (this._currentSwarm.IsAlive())
				{
					// For example, a change from 100 to 150 shows the eased values truncated to
					// int, ending at 150.
					this._currentSwarm.DestinationReachedAsObservable().Subscribe<Unit>((Unit __) => Easing.ObservableEase(Easing.Function.Linear, 0.2f, (float)change.Previous, (float)change.Current).Subscribe<float>((float amount) => this.Text.text = ((int)amount).ToString()).AddTo(this._disposables)).AddTo(this._disposables);
					// After the swarm is gone the label is synced to the manager's value, which
					// also covers changes that arrived during the animation.
					this._currentSwarm.OnDestroyAsObservable().Subscribe<Unit>((Unit __) => this.Text.text = this.CurrencyManager.HardCurrency.Value.ToString()).AddTo(this._disposables);
				}
			}
			else
			{
				this.Text.text = change.Current.ToString();
			}
		}).AddTo(this._disposables);
	}
}
