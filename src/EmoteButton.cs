/*
 * Drives one battle emote button. Once the local hero is alive, it reads the hero's emote ability
 * at its index, splits that ability's emote text into a localization key and an icon path, and
 * fills the label and icon. A click activates the emote, dims every button through static events,
 * undims them after kEmoteShowTime seconds and flips the emote toggle. A shared static timestamp
 * applies one cool-down to every button. Subscriptions collect in _disposables, which is created
 * in Start and released in OnDestroy.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;

public class EmoteButton : MonoBehaviour {

	private const float kEmoteShowTime = 3f;

	[Inject]
	private IInputManager InputManager;
	[Inject]
	private IBattleGameState BattleGameState;
	[Inject]
	private IBattleState BattleState;
	[Inject]
	private ILocalizationManager LocalizationManager;
	[Inject]
	private IDataTableManager DataTableManager;
	[Inject]
	private IResourceManager ResourceManager;
	[Inject]
	private IUpdateManager UpdateManager;
	[Inject]
	private ITimerManager TimerManager;
	[Inject]
	private IMatchTimer MatchTimer;

	[SerializeField]
	private int _emoteIndex;
	[SerializeField]
	private Image _icon;
	[SerializeField]
	private TextMeshProUGUI _text;

	private AbilityDataTable _abilityDataTable;
	private string _abilityId;
	private CompositeDisposable _disposables;
	private bool _emoteSendEnabled = true;
	/// <summary>
	/// Because this is static, one accepted click blocks every emote button: a click at 10s sets it
	/// to 10, and the next click is accepted only once Time.time exceeds 13.
	/// </summary>
	private static float _lastActivationTime = 0;

	public void OnClick() {
		if (LocalHero.IsNull() || LocalHero.GetAbilityController().IsNull()) {
			return;
		}

		// The comparison is strict, so a click exactly kEmoteShowTime seconds later is still
		// rejected.
		if (Time.time > _lastActivationTime + kEmoteShowTime && _emoteSendEnabled) {
			LocalHero.GetAbilityController().ActivateEmote(_abilityId);
			_lastActivationTime = Time.time;
			// This raises the static event, so every subscribed button dims, not only the one that
			// was clicked.
			_onDimRequested.SafeEvaluate();
			// The undim timer is added to this button's disposables, so destroying the button
			// before the delay ends also drops the undim for every button.
			TimerManager.ObserveAfter(kEmoteShowTime).Subscribe(_ => { _onUndimRequested.SafeEvaluate(); }).AddTo(_disposables);
			((BattleGameState)BattleGameState).EmoteToggle.HandleToggle();
		}
	}

	public static IObservable<Unit> ObserveDimRequested() {
		// FromEvent attaches the handler on subscribe and detaches it on dispose, so a button
		// stops reacting when its disposables are released.
		return Observable.FromEvent(e => _onDimRequested += e, e => _onDimRequested -= e);
	}

	public static IObservable<Unit> ObserveUndimRequested() {
		return Observable.FromEvent(e => _onUndimRequested += e, e => _onUndimRequested -= e);
	}

	private static event System.Action _onDimRequested;
	private static event System.Action _onUndimRequested;

	private void Dim() {
		if (!_icon.IsNull()) {
			Color newColor = _icon.color;
			// Only alpha changes, and the icon's colour channels are kept.
			newColor.a = 0.5f;
			_icon.color = newColor;
		}
	}

	private void Undim() {
		if (!_icon.IsNull()) {
			Color newColor = _icon.color;
			newColor.a = 1f;
			_icon.color = newColor;
		}
	}

	private IHero LocalHero { get { return BattleState.HeroForTeam(BattleGameState.LocalTeam); } }

	private AbilityData GetAbilityData(string abilityId) {
		if (_abilityDataTable.IsNull()) {
			// The table is loaded on the first lookup and reused by later calls.
			_abilityDataTable = DataTableManager.GetCachedTable<AbilityDataTable>("DataFiles/abilityData.json");
		}
		return _abilityDataTable.GetValue(abilityId);
	}

	private void Dispose() {
		if (_disposables != null) {
			_disposables.Dispose();
			_disposables = null;
		}
	}

	private void Start() {
		// Resetting the shared timestamp here means that each button's Start blocks all emotes for
		// the next kEmoteShowTime seconds.
		_lastActivationTime = Time.time;
		// Earlier subscriptions are released first, so running Start again does not stack a second
		// set.
		Dispose();
		_disposables = new CompositeDisposable();
		UpdateManager.WhenAsObservable(() => LocalHero.IsAlive()).Subscribe(_ => {
			// The ability id is refreshed on each emission, so OnClick always activates the emote
			// that the current hero has at _emoteIndex.
			_abilityId = LocalHero.EmoteAbilityAtIndex(_emoteIndex);
			AbilityData abilityData = GetAbilityData(_abilityId);
			// The emote text is read as "key,iconPath": the first part is localized for the label
			// and the second is loaded as the sprite. Text with fewer than two parts fails at the
			// index.
			string[] emoteTexts = abilityData.emoteText.Split(',');
			string text = emoteTexts[0];
			string icon = emoteTexts[1];

			if (!_text.IsNull()) {
				string localizedText = LocalizationManager.Localize(text);
				_text.text = localizedText;
			}
			if (!_icon.IsNull()) {
				_icon.sprite = ResourceManager.LoadAsset<Sprite>(icon);
			}
		}).AddTo(_disposables);

		_emoteSendEnabled = true;
		ObserveDimRequested().Subscribe(_ => Dim()).AddTo(_disposables);
		ObserveUndimRequested().Subscribe(_ => Undim()).AddTo(_disposables);

	}

	private void OnDestroy() {
		Dispose();
	}
}
