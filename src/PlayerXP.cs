/*
 * Shows the player's XP as "current/needed" text and as a fill bar. When the level manager is
 * ready it draws the stored XP. Every XP or level change message plays a sound and spawns a burst
 * at screen centre. The display is refreshed from the manager's current XP only when that burst's
 * Swarm reaches its destination.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx.Triggers;
using Zenject;

[RequireComponent(typeof(TextMeshProUGUI))]
public class PlayerXP : MonoBehaviour
{
	const string kAudioBlock_PlayerXP = "Audio/AudioBlocks/ui/ui_currencyAcquiredSoft";
	
	[SerializeField] GameObject _xpBurstPrefab;
	[SerializeField] Image _fillImage;

	[Inject(Id = "FromChildren")] TextMeshProUGUI Text;
	
	[Inject] IAudioManager AudioManager;
	[Inject] ICardUtility CardUtility;
	[Inject] IFrontEndMessageManager FrontEndMessageManager;
	[Inject] IUnityObjectManager UnityObjectManager;
	[Inject] IPlayerLevelManager PlayerLevelManager;

	CompositeDisposable _disposables = new CompositeDisposable();
	Swarm _currentSwarm;

	void Start()
	{
		PlayerLevelManager.WhenReady()
			.Subscribe(_ =>
				{
					UpdateXP(PlayerLevelManager.XP.Value);
				}).AddTo(_disposables);
		
		FrontEndMessageManager.ObservePlayerXPOrLevelChange()
			.Subscribe(change =>
				{
					UpdateUI(change.PreviousXP, change.CurrentXP, change.PreviousLevel, change.CurrentLevel);
				}).AddTo(_disposables);
	}

	void OnDestroy()
	{
		_disposables.Dispose();
	}

	void UpdateXP(int xp)
	{
		var xp_to_next_level = PlayerLevelManager.XPToNextLevel;

		if (Text.IsAlive())
		{
			Text.text = xp + "/"+ xp_to_next_level;
		}

		if (_fillImage.IsAlive())
		{
			// The fill is the fraction of the level done, capped at 1: 45 of 100 gives 0.45, and
			// 120 of 100 gives 1.
			var level_fill_amount = (float)(xp)/ (float)xp_to_next_level;
			_fillImage.fillAmount = (level_fill_amount < 1) ? level_fill_amount : 1;
		}
	}

	void UpdateUI(int previousXP, int currentXP, int previousLevel, int currentLevel)
	{
		AudioManager.PlaySFX(kAudioBlock_PlayerXP);
					
		var burst = UnityObjectManager.Instantiate(_xpBurstPrefab, transform);
		burst.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		burst.transform.localScale = Vector3.one;
		_currentSwarm = burst.GetComponentInChildren<Swarm>();

		// Without a Swarm in the prefab, the sound and the burst still appear, but the display is
		// not refreshed.
		if (!_currentSwarm.IsAlive())
		{
			Debug.LogError("XP swarm missing");
			return;
		}

		_currentSwarm.DestinationReachedAsObservable()
			.Subscribe(() =>
				{				
					UpdateXP(PlayerLevelManager.XP.Value);
				}).AddTo(_disposables);	
	}
}
