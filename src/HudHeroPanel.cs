/*
 * Runs one side's heads-up panel, local or opponent by _localHeroPanel: player name, hero
 * portrait, core and gate health bars, damage flashes and emote balloons. Injection hides the
 * emote balloon and waits for the start-battle signal; OnStartBattle then fills name and portrait,
 * starts per-frame health updates and subscribes to large health changes on the core and both
 * gates. Those changes set countdown timers that OnUpdate decrements to turn flashes off, while
 * UseEmote shows an emote and schedules HideEmote three seconds later. Subscriptions live in
 * _disposables, with the pending hide kept apart so a new emote can cancel it.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using UniRx;

public class HudHeroPanel : MonoBehaviour 
{
	const float kEmoteShowTime = 3f;
	/// <summary>
	/// Minimum absolute attempted health change that triggers a flash.
	/// </summary>
	const float kHealthChangeDetectThres = 45f;

	[SerializeField] bool _localHeroPanel;
	[SerializeField] Image _heroPortait;
	[SerializeField] RectTransform _emoteBalloon;
	[SerializeField] GameObject _emoteTextParent;
	[SerializeField] Image _emoteIcon;
	[SerializeField] Button _emoteToggleButton;
	[SerializeField] TextMeshProUGUI _displayNameText;
	[SerializeField] Image _coreHealth;
	[SerializeField] Image _leftGateHealth;
	[SerializeField] Image _rightGateHealth;

	[SerializeField] GameObject _wholeFlash;
	[SerializeField] GameObject _coreFlash;
	[SerializeField] GameObject _leftGateFlash;
	[SerializeField] GameObject _rightGateFlash;

	[SerializeField] Image _leftGateIcon;
	[SerializeField] Image _rightGateIcon;
	[SerializeField] Image _coreIcon;

	[Inject] IBattleMatchParticipants BattleMatchParticipants;
	[Inject] IBattleGameState BattleGameState;
	[Inject] IBattleState BattleState;
	[Inject] IDataTableManager DataTableManager;
	[Inject] IGameSparksManager GameSparksManager;
	[Inject] ILocalizationManager LocalizationManager;
	[Inject] IResourceManager ResourceManager;
	[Inject] ITeamUtility TeamUtility;
	[Inject] ITimerManager TimerManager;
	[Inject] IUpdateManager UpdateManager;
	[Inject] IAuthentication Authentication;
	[Inject] CurrentMatchParameters CurrentMatchParameters;
	[Inject] IPendingMatchManager PendingMatchManager;

	string PlayerId
	{
		get
		{
			if (CurrentMatchParameters.SpectatorMode)
			{
				// In spectator mode both ids come from the pending match instead of the signed-in
				// user.
				return _localHeroPanel ? PendingMatchManager.CurrentPendingMatch.Value.UserId : PendingMatchManager.CurrentPendingMatch.Value.OpponentId;
			}

			// The opponent is the first participant whose id differs from the local user; First
			// throws if there is none.
			return _localHeroPanel ? GameSparksManager.UserId : BattleMatchParticipants.Participants.First(p => p != GameSparksManager.UserId);
		}
	}

	/// <summary>
	/// Loaded on first use by GetAbilityData and reused afterwards.
	/// </summary>
	AbilityDataTable _abilityDataTable;

	/// <summary>
	/// Seconds left before each flash object is turned off; set by the ChangedConsiderably methods
	/// and counted down in OnUpdate.
	/// </summary>
	float _wholeTimer;
	float _coreTimer;
	float _leftGateTimer;
	float _rightGateTimer;

	public Team Team
	{
		get
		{
			return _localHeroPanel ? BattleGameState.LocalTeam : BattleGameState.OpponentTeam;
		}
	}

	readonly UniRx.CompositeDisposable _disposables = new UniRx.CompositeDisposable ();
	/// <summary>
	/// Holds only the pending hide timer; it is disposed and replaced on each emote, so a new emote
	/// restarts the three-second countdown.
	/// </summary>
	UniRx.CompositeDisposable _hideEmoteSub = new UniRx.CompositeDisposable ();

	/// <summary>
	/// Shows the text and icon of an emote ability and schedules them to hide after kEmoteShowTime;
	/// abilities that are not emotes, and emoteText without a comma, are ignored.
	/// </summary>
	public void UseEmote(string abilityId)
	{
		AbilityData abilityData = GetAbilityData (abilityId);
		if (abilityData.abilityType != AbilityType.Emote) {
			return;
		}

		if (string.IsNullOrEmpty (abilityData.emoteText) || !abilityData.emoteText.Contains (",")) {
			return;
		}

		// emoteText holds a text key and an icon path separated by a comma, and the check above
		// guarantees strs[1] exists. A part shorter than two characters or containing NULL is
		// skipped, so an entry can define only text or only an icon.
		string[] strs = abilityData.emoteText.Split(',');
		string emoteText = strs [0];
		string emoteIcon = strs [1];
			

		if (emoteText.Length > 1 && !emoteText.Contains ("NULL")) {
			_emoteTextParent.SetActive (true);
			_emoteTextParent.transform.GetComponentInChildren<TextMeshProUGUI> ().text = LocalizationManager.Localize (emoteText);
			RectTransform rect = _emoteTextParent.GetRectTransform ();
			rect.SetLocalScale (0.2f);
			// Scales from 0.2 to 1 over 0.15 seconds.
			Easing.ObservableEase (Easing.Function.Linear, 0.15f, 0.2f, 1.0f)
				.Subscribe (f => {
					rect.SetLocalScale (f);
				}).AddTo (_disposables);
			
		}

		if (emoteIcon.Length > 1 && !emoteIcon.Contains ("NULL")) {
			_emoteIcon.gameObject.SetActive (true);
			_emoteIcon.sprite = ResourceManager.LoadAsset<Sprite> (emoteIcon);
			RectTransform rect = _emoteIcon.GetRectTransform ();
			rect.SetLocalScale (0.2f);
			Easing.ObservableEase (Easing.Function.Linear, 0.15f, 0.2f, 1.0f)
				.Subscribe (f => {
					rect.SetLocalScale (f);
				}).AddTo (_disposables);
		}

		if (_localHeroPanel)
		{
			// The local toggle button is hidden while an emote shows and restored by HideEmote.
			_emoteToggleButton.gameObject.SetActive (false);
		}
		_hideEmoteSub.Dispose ();
		_hideEmoteSub = new CompositeDisposable();
		TimerManager.ObserveAfter (kEmoteShowTime)
			.Subscribe (_ => HideEmote ())
			.AddTo (_hideEmoteSub);
	}

	/// <summary>
	/// The structure icon appears only when health is exactly 0; the bar fill takes the normalized
	/// health and the team colour.
	/// </summary>
	void UpdateStructure(Image icon, Image healthBar, float health)
	{
		if (icon.IsAlive ()) {
			icon.gameObject.SetActive (health == 0);
		}

		if (healthBar.IsAlive ()) {
			healthBar.fillAmount = health;
			healthBar.color = TeamUtility.ColorForTeam (Team);
		}
	}

	void OnUpdate() {
		// A missing core or gate counts as 0 health, which shows its icon and an empty bar.
		IGameUnit coreUnit = BattleState.CoreForTeam (Team);
		float coreHealth = coreUnit == null ? 0.0f : coreUnit.GetCurrentNormalizedHealth ();
		UpdateStructure (_coreIcon, _coreHealth, coreHealth);

		// Gate sides are converted from the client's left and right to server sides so each bar
		// matches what this client sees.
		IGameUnit leftGate = BattleState.GateForTeam (Team, BattleState.ServerSideForClientSide (MapSide.ClientSide.Left));
		float leftHealth = leftGate == null ? 0.0f : leftGate.GetCurrentNormalizedHealth ();
		UpdateStructure (_leftGateIcon, _leftGateHealth, leftHealth);

		IGameUnit rightGate = BattleState.GateForTeam (Team, BattleState.ServerSideForClientSide (MapSide.ClientSide.Right));
		float rightHealth = rightGate == null ? 0.0f : rightGate.GetCurrentNormalizedHealth ();
		UpdateStructure (_rightGateIcon, _rightGateHealth, rightHealth);

		// Each timer counts down by frame time and its flash is turned off on the frame it drops
		// below zero; the whole-panel flash lasts 1 second and a part flash 0.5 seconds.
		if (_wholeTimer > 0)
		{
			_wholeTimer -= Time.deltaTime;
			if (_wholeTimer < 0)
			{
				_wholeFlash.SetActive (false);
			}
		}
		if (_coreTimer > 0)
		{
			_coreTimer -= Time.deltaTime;
			if (_coreTimer < 0)
			{
				_coreFlash.SetActive (false);
			}
		}
		if (_leftGateTimer > 0)
		{
			_leftGateTimer -= Time.deltaTime;
			if (_leftGateTimer < 0)
			{
				_leftGateFlash.SetActive (false);
			}
		}
		if (_rightGateTimer > 0)
		{
			_rightGateTimer -= Time.deltaTime;
			if (_rightGateTimer < 0)
			{
				_rightGateFlash.SetActive (false);
			}
		}
	}

	/// <summary>
	/// A new hit resets the timers, extending flashes already showing.
	/// </summary>
	void CoreHealthChangedConsiderably()
	{
		_wholeFlash.gameObject.SetActive (true);
		_coreFlash.gameObject.SetActive (true);
		_wholeTimer = 1f;
		_coreTimer = 0.5f;
	}

	void LeftGateHealthChangedConsiderably()
	{
		_wholeFlash.gameObject.SetActive (true);
		_leftGateFlash.gameObject.SetActive (true);
		_wholeTimer = 1f;
		_leftGateTimer = 0.5f;
	}

	void RightGateHealthChangedConsiderably()
	{
		_wholeFlash.gameObject.SetActive (true);
		_rightGateFlash.gameObject.SetActive (true);
		_wholeTimer = 1f;
		_rightGateTimer = 0.5f;
	}

	[Inject]
	void OnInject(StartBattleSignal StartBattleSignal) {
		_emoteBalloon.gameObject.SetActive (false);
		StartBattleSignal.AsObservable.Subscribe (_ => OnStartBattle())
			.AddTo(_disposables);
	}

	void OnStartBattle() 
	{
		if (_displayNameText.IsAlive ()) {
			string displayName = BattleMatchParticipants.GetDisplayNameForPlayerId (PlayerId);
			_displayNameText.text = displayName;
			// The plain name is set first so preferredWidth measures it; names wider than 230 get
			// a TextMeshPro align tag, left for the local team and right for the opponent.
			if (_displayNameText.preferredWidth > 230f) {  //Max it can fit is 230
				if (Team == BattleGameState.LocalTeam)
					displayName = "<align=\"left\">" + displayName;
				else
					displayName = "<align=\"right\">" + displayName;
			}
				
			_displayNameText.text = displayName;
		}

		UpdateManager.UpdateAsObservable ()
			.Subscribe (_ => OnUpdate ())
			.AddTo (_disposables);

		// The portrait comes from the deck of the team's authority id, looked up in the cached
		// hero table.
		string authId = BattleState.AuthorityIdForTeam(Team);
		string heroCardId = BattleMatchParticipants.GetBattleDeckForPlayerId (authId).SelectedHeroId.cardId;
		HeroDataTable heroDataTable = DataTableManager.GetCachedTable<HeroDataTable> ("DataFiles/heroData.json");
		HeroData heroData = heroDataTable.GetValue (heroCardId);

		_heroPortait.sprite = ResourceManager.LoadAsset<Sprite> (heroData.hudPortraitPath);

		IGameUnit coreUnit = BattleState.CoreForTeam (Team);
		// Only changes whose AttemptedChange magnitude reaches 45 flash the panel, e.g. a 50-point
		// hit does and a 30-point one does not.
		coreUnit.GetComponent<IEntityHealth>().GetHealthChangedObservable()
			.Where(msg => Mathf.Abs(msg.AttemptedChange) >= kHealthChangeDetectThres)
			.Subscribe(_ => CoreHealthChangedConsiderably())
			.AddTo(_disposables);

		IGameUnit leftGate = BattleState.GateForTeam (Team, BattleState.ServerSideForClientSide (MapSide.ClientSide.Left));
		leftGate.GetComponent<IEntityHealth>().GetHealthChangedObservable()
			.Where(msg => Mathf.Abs(msg.AttemptedChange) >= kHealthChangeDetectThres)
			.Subscribe(_ => LeftGateHealthChangedConsiderably())
			.AddTo(_disposables);

		IGameUnit rightGate = BattleState.GateForTeam(Team, BattleState.ServerSideForClientSide (MapSide.ClientSide.Right));
		rightGate.GetComponent<IEntityHealth>().GetHealthChangedObservable()
			.Where(msg => Mathf.Abs(msg.AttemptedChange) >= kHealthChangeDetectThres)
			.Subscribe(_ => RightGateHealthChangedConsiderably())
			.AddTo(_disposables);
	}

	void OnDestroy ()
	{
		_hideEmoteSub.Dispose ();
		_disposables.Dispose ();
	}

	void HideEmote()
	{
		if (_emoteTextParent.activeSelf) {
			RectTransform rect = _emoteTextParent.GetRectTransform ();
			// Scales back from 1 to 0.2 and deactivates the object once the value reaches 0.2.
			Easing.ObservableEase (Easing.Function.Linear, 0.15f, 1.0f, 0.2f)
				.Subscribe (f => {
					rect.SetLocalScale (f);
					if (f <= 0.2f) {
						_emoteTextParent.gameObject.SetActive (false);
					}
				}).AddTo (_disposables);
		}

		if (_emoteIcon.gameObject.activeSelf) {
			RectTransform rect = _emoteIcon.GetRectTransform ();
			Easing.ObservableEase (Easing.Function.Linear, 0.15f, 1.0f, 0.2f)
				.Subscribe (f => {
					rect.SetLocalScale (f);
					if (f <= 0.2f) {
						_emoteIcon.gameObject.SetActive (false);
					}
				}).AddTo (_disposables);
		}

		if (_localHeroPanel) {
			_emoteToggleButton.gameObject.SetActive (true);
		}
	}

	AbilityData GetAbilityData(string abilityId)
	{
		if (_abilityDataTable == null) {
			_abilityDataTable = DataTableManager.GetCachedTable<AbilityDataTable> ("DataFiles/abilityData.json");
		}
		return _abilityDataTable.GetValue (abilityId);
	}
}
