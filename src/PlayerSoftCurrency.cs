/*
 * Keeps a text label showing the player's soft currency balance. Once the currency manager is
 * ready it shows the stored balance, then reacts to each change message. A drop or an unchanged
 * value is written at once. A rise plays a sound and spawns a coin burst at screen centre; when
 * that burst's Swarm reaches its destination, the label counts up from the old total to the new
 * one. When the swarm is destroyed, the label is reset to the manager's balance.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx.Triggers;
using Zenject;

[RequireComponent(typeof(TextMeshProUGUI))]
public class PlayerSoftCurrency : MonoBehaviour
{
	const string kAudioBlock_SoftCurrency = "Audio/AudioBlocks/ui/ui_currencyAcquiredSoft";
	
	[SerializeField] GameObject _coinBurstPrefab;

	[Inject(Id = "FromComponent")] TextMeshProUGUI Text;
	
	[Inject] IAudioManager AudioManager;
	[Inject] ICurrencyManager CurrencyManager;
	[Inject] IFrontEndMessageManager FrontEndMessageManager;
	[Inject] IUnityObjectManager UnityObjectManager;

	CompositeDisposable _disposables = new CompositeDisposable();
	Swarm _currentSwarm;
	
	void Start()
	{
		CurrencyManager.WhenReady()
		               .Subscribe(_ =>
			               {
				               Text.text = CurrencyManager.SoftCurrency.Value.ToString();
			               }).AddTo(_disposables);
		
		FrontEndMessageManager.ObserveSoftCurrencyChange()
			.Subscribe(change =>
			{
				if (change.Current <= change.Previous)
				{
					Text.text = change.Current.ToString();
					return;
				}

				// A rise that arrives while a swarm from an earlier burst is still held is written
				// directly, without spawning a second burst.
				if (_currentSwarm.IsNull())
				{
					AudioManager.PlaySFX(kAudioBlock_SoftCurrency);
					
					var burst = UnityObjectManager.Instantiate(_coinBurstPrefab, transform);
					burst.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
					burst.transform.localScale = Vector3.one;
					_currentSwarm = burst.GetComponentInChildren<Swarm>();

					if (_currentSwarm.IsAlive())
					{
						_currentSwarm.DestinationReachedAsObservable()
						.Subscribe(_ =>
							{
								// Counts linearly over 0.2 from the old total to the new one,
								// truncating each step to an int; for example, 100 to 150 shows
								// the values in between.
								Easing.ObservableEase(Easing.Function.Linear, .2f, change.Previous, change.Current)
									.Subscribe(amount =>
										{
											Text.text = ((int)amount).ToString();
										}).AddTo(_disposables);
							}).AddTo(_disposables);

						_currentSwarm.OnDestroyAsObservable()
							.Subscribe(_ =>
								{
									Text.text = CurrencyManager.SoftCurrency.Value.ToString();
								}).AddTo(_disposables);
					}
				}
				else
				{
					Text.text = change.Current.ToString();
				}
			}).AddTo(_disposables);
	}

	void OnDestroy()
	{
		_disposables.Dispose();
	}
}
