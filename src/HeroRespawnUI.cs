/*
 * Shows the local hero's respawn countdown, checked every frame through the update manager: the
 * object is hidden while there is no local hero or no pending respawn, and otherwise shown with
 * the localized timer text. The text is rebuilt only when the whole-second count changes.
 */
using System;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Zenject;
using UniRx;
using TMPro;

public class HeroRespawnUI : MonoBehaviour
{
	private const string kHeroRespawnLocalizationKey = "hero_respawn_timer";

	[Inject(Id = "FromChildren")]
	TextMeshProUGUI _heroRespawnText;

	[Inject] ILocalizationManager LocalizationManager;
	[Inject] IBattleState BattleState;
	[Inject] IBattleGameState BattleGameState;

	[Inject] CurrentMatchParameters CurrentMatchParameters;

	/// <summary>
	/// Last whole-second value written to the text; null until the first write, so the first
	/// visible frame always sets the text.
	/// </summary>
	int? _lastTotalSeconds;

	readonly UniRx.CompositeDisposable _disposables = new UniRx.CompositeDisposable ();

	IHero LocalHero { get { return BattleState.HeroForTeam (BattleGameState.LocalTeam); } }

	[Inject]
	void OnInject (IUpdateManager UpdateManager)
	{
		UpdateManager.UpdateAsObservable ()
			.Subscribe (_ => UpdateRespawnText ())
			.AddTo (_disposables);
		// Tutorial matches place the panel at a fixed height of 810.
		if (CurrentMatchParameters.IsTutorial)
		{
			RectTransform rect = GetComponent<RectTransform>();
			var tmpPos = rect.anchoredPosition3D;
			tmpPos.y = 810f;
			rect.anchoredPosition3D = tmpPos;
		}
		gameObject.SetActive (true);
	}
	void OnDestroy ()
	{
		_disposables.Dispose ();
	}

	void UpdateRespawnText()
	{
		if (LocalHero == null) {
			gameObject.SetActive (false);
			return;
		}
		var respawnTime = LocalHero.TimeUntilRespawn ();
		if (!respawnTime.HasValue) {
			gameObject.SetActive (false);
			return;
		}

		float respawnSeconds = respawnTime.Value;

		gameObject.SetActive (true);

		TimeSpan timeSpan = TimeSpan.FromSeconds (respawnSeconds);
		// Truncates toward zero, e.g. 75.4 seconds gives 75 and the text "1:15".
		int totalSeconds = (int)timeSpan.TotalSeconds;
		if (!_lastTotalSeconds.HasValue || _lastTotalSeconds.Value != totalSeconds) {
			string time = string.Format ("{0}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
			_heroRespawnText.text = string.Format (LocalizationManager.Localize (kHeroRespawnLocalizationKey), time);
			_lastTotalSeconds = totalSeconds;
		}
	}
}
