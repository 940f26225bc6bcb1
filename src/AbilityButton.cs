/*
 * A UI card button bound to one of a hero's card slots, chosen by card type and index. Each update
 * it re-reads the slot's card from the current hero and refreshes the icon, cooldown fill,
 * cooldown text and energy cost when they change. A keyboard button, a click or a drag-and-drop on
 * the card all lead to Activate. Activate asks the hero whether the card can be used, and either
 * plays it or shows red localized rejection text. All subscriptions made during injection are
 * collected in one disposable set and released in OnDestroy.
 */
using System;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using TMPro;

public class AbilityButton : MonoBehaviour
{
    /// <summary>
    /// Eased back into view together with this button after this button's card is used
    /// successfully.
    /// </summary>
    [SerializeField] AbilityButton _nextCard;

    [SerializeField] CardType _cardType;
    /// <summary>
    /// Slot index passed to CardIdForIndex; for Deck and Emote cards it also picks the keyboard
    /// key, so index 0 listens to "1".
    /// </summary>
    [SerializeField] int _cardIndex = 0;
    [SerializeField] Draggable _draggable = null;
    [SerializeField] Image _icon = null;
    [SerializeField] Image _iconBehind = null;
    [SerializeField] Text _cooldownText = null;
    [SerializeField] Text _energyText = null;
    [SerializeField] RectTransform _energyGroup = null;
    /// <summary>
    /// Selects the opponent team's hero instead of the local one; in single player an opponent
    /// button gets no input or update subscriptions at all.
    /// </summary>
    [SerializeField] bool _isOpponent = false;
    [SerializeField] bool _showCooldown = true;


    [Inject(Id = "FromComponent")] [UsedImplicitly] RectTransform RectTransform;

    [Inject] IHeroRangeIndicator HeroRangeIndicator = null;
    [Inject] IEffectRangeIndicator EffectRangeIndicator = null;
    [Inject] IBattleGameState BattleGameState = null;
    [Inject] IBattleState BattleState = null;
    [Inject] DecksManagersFactory DecksManagerFactory = null;
    [Inject] IFortressDataCache FortressDataCache = null;
    [Inject] IInputManager InputManager = null;
    [Inject] IResourceManager ResourceManager = null;
    [Inject] ITouchInput TouchInput = null;
    [Inject] IPinataTextManager PinataTextManager = null;
    [Inject] ILocalizationManager LocalizationManager = null;
    [Inject] CurrentMatchParameters CurrentMatchParameters = null;
    [Inject] IExceptionHandler ExceptionHandler = null;
    [Inject] ITimerManager TimerManager = null;

    string _cardId = null;
    CardData _cardData = null;
    AbilityData _abilityData = null;

    /// <summary>
    /// Starts at -1 so the first UpdateEnergyCost writes the text even for a cost of 0.
    /// </summary>
    int _prevEnergyCost = -1;
    /// <summary>
    /// Starts at 0, so a first cooldown of 0 neither writes text nor plays the pulse.
    /// </summary>
    float _prevCooldown;
    string _prevIcon = null;
    bool _wasSuspended = false;

    readonly CompositeDisposable _disposables = new CompositeDisposable();

    float _lastUpdateTime = 0;
    float _initTime = 0;

    Vector3 _originalPosition;
    Vector3 _originalRectPosition;
    Vector3 _hideRectPosition;
  
	/// <summary>
	/// Runs on injection: it resets the timing fields, wires keyboard input, the per-frame update,
	/// camera-toggle hiding and the drag events, and adds every subscription to _disposables.
	/// </summary>
	[Inject]
	void OnInject(IUpdateManager UpdateManager)
    {
        _wasSuspended = false;
        _lastUpdateTime = 0;
        _initTime = Time.realtimeSinceStartup;

        if (CurrentMatchParameters.SinglePlayer && _isOpponent)
        {
            return;
        }
        if (_cardType == CardType.Deck || _cardType == CardType.Emote)
        {
            InputManager
                .ObserveButton((_cardIndex + 1).ToString())
                .Subscribe(_ => OnClick()).AddTo(_disposables);
        }
        if (_cardType == CardType.Weapon)
        {
            InputManager
               .ObserveButton("q")
               .Subscribe(_ => OnClick()).AddTo(_disposables);
        }
		UpdateManager.UpdateAsObservable().Subscribe(_ => OnUpdate()).AddTo(_disposables);
        // While the camera toggle is active, weapon and raycast abilities hide their icon and
        // block dragging; because Activate refuses a disabled icon, clicks and keys are refused as
        // well.
        if(((BattleGameState)BattleGameState).CameraToggle.IsAlive())
        {
            ((BattleGameState)BattleGameState).CameraToggle.ObserveActivated().Subscribe(_ => {
                if(_icon != null)
                {
                    if (_abilityData != null && (_abilityData.abilityType == AbilityType.Weapon || _abilityData.raycast))
                    {
                        _icon.enabled = false;
                        if (_draggable != null)
                        {
                            _draggable.Blocked = true;
                        }
                    }
                }
            }).AddTo(_disposables);
            ((BattleGameState)BattleGameState).CameraToggle.ObserveDeactivated().Subscribe(_ =>
            {
                if(_icon != null)
                {
                    if (_abilityData != null && (_abilityData.abilityType == AbilityType.Weapon || _abilityData.raycast))
                    {
                        _icon.enabled = true;
                        if (_draggable != null)
                        {
                            _draggable.Blocked = false;
                        }
                    }
                }
            }).AddTo(_disposables);
            
        }
        // Drag start shows range indicators, drop activates at the drop point, and cancel only
        // hides the indicators and restores the position.
        if (Draggable != null)
        {
            Draggable.ObserveStartFollow().Subscribe(_ => OnStartFollow()).AddTo(_disposables);
            Draggable.ObserveClick().Subscribe(_ => OnClick()).AddTo(_disposables);
            Draggable.ObserveDrop().Subscribe(_ => OnDrop()).AddTo(_disposables);
            Draggable.ObserveCancel().Subscribe(_ => OnCancel()).AddTo(_disposables);
        }
    }

    void Start()
    {
        _originalRectPosition = RectTransform.position;        
        // The hide position keeps X and Z and sets Y to minus twice the rect height, so a 100-high
        // rect hides at Y -200; UpdateData slides from there to the original Y.
        _hideRectPosition = _originalRectPosition.WithY(-(RectTransform.rect.height * 2));
        _initTime = Time.realtimeSinceStartup + 1f;

        // RestorePosition returns the card to the local position sampled two seconds after Start.
        TimerManager.ObserveAfter(2f).Subscribe(_ => { _originalPosition = transform.localPosition; }).AddTo(_disposables);
    }

    void OnDestroy()
    {
        _disposables.Dispose();        
		if (_abilityDisposable != null)
		{
			_abilityDisposable.Dispose ();
		}
        if (_easeDisposable != null)
        {
            _easeDisposable.Dispose();
        }
    }

    IDisposable _abilityDisposable;
    IDisposable _easeDisposable;
    /// <summary>
    /// Snaps the scale to 0, then eases it linearly to 1 over 0.15 s, disposing any running ease
    /// first so that repeated calls restart the animation.
    /// </summary>
    public void EaseUp () {
        var rect = (RectTransform) transform;
        rect.SetLocalScale(0);
        if (_easeDisposable != null)
        {
            _easeDisposable.Dispose();
        }
        _easeDisposable = Easing.ObservableEase(Easing.Function.Linear, 0.15f, 0, 1)
            .Subscribe(f => rect.SetLocalScale(f));
    }

    /// <summary>
    /// Every ability shows the effect range indicator; only a weapon with CastableSpace targeting
    /// also shows the hero's maximum range.
    /// </summary>
    void OnStartFollow()
    {
        if (Hero != null && _abilityData != null)
        {
            var abilityIsWeapon = _abilityData.abilityType == AbilityType.Weapon;
            var onlyPlacedInHeroRanged = !(_abilityData.targetingType == TargetingType.CastableSpace);
            if (onlyPlacedInHeroRanged)
            {
                EffectRangeIndicator.Show(_abilityData, gameObject);
            }
            else
            {
                // free to place anywhere
                EffectRangeIndicator.Show(_abilityData, gameObject);
                if (abilityIsWeapon)
                {
                    HeroRangeIndicator.Show(Hero.MaxRange);
                }
            }
        }
    }

    /// <summary>
    /// Keyboard and click activations pass no screen position, so the hero gets null and any
    /// rejection text appears at the hero.
    /// </summary>
    void OnClick()
    {
        if (_cardType == CardType.Deck)
        {
            HeroRangeIndicator.Hide();
            EffectRangeIndicator.Hide();
        }
        Activate();
    }



    void OnDrop()
    {
        // The screen position is read before RestorePosition moves the card back.
        var screenPosition = RectTransformExtensionMethods.ScreenPosition((RectTransform) transform);
        HeroRangeIndicator.Hide();
        EffectRangeIndicator.Hide();
        RestorePosition();
        // A drop inside any live block area ends silently, with no rejection text.
        foreach (var area in ((BattleGameState)BattleGameState).CardUseBlockAreas)
        {
            if (area.IsAlive() && area.OverlapPoint(screenPosition))
                return;
        }
        Activate((Vector3)screenPosition);
    }

    void OnCancel()
    {
        HeroRangeIndicator.Hide();
        EffectRangeIndicator.Hide();
        RestorePosition();
    }

    /// <summary>
    /// A disabled icon or a missing hero stops activation. A refused card shows the reason at the
    /// drop point converted to world space, or at the hero for clicks. On success this button and
    /// the next one ease in, and the card is used.
    /// </summary>
    void Activate(Vector3? screenPosition = null)
    {
        if (_icon.enabled == false) return;
        var hero = Hero;
        if (hero.IsNull()) return;
        var cuc = hero.CanUseCard(_cardId);
        if (hero.IsNull() || cuc != CanUseCondition.NoReason)
        {
            if (screenPosition != null)
            {
                ShowRejection(cuc, hero.ScreenToWorldPosition(screenPosition));
            }
            else
            {
                ShowRejection(cuc, hero.GetPosition());
            }
            return;
        }
        EaseUp();
        if (_nextCard.IsAlive())
        {
            _nextCard.EaseUp();
        }
        hero.UseCard(_cardId, screenPosition);
    }
    /// <summary>
    /// Maps each refusal reason to a localized key, with "?" for any other value, and shows it in
    /// red at the given position, or at the world origin when the position is null.
    /// </summary>
    void ShowRejection(CanUseCondition cuc, Vector3? screenPosition = null)
    {
        var position = Vector3.zero;
        if (screenPosition != null)
        { 
            position = screenPosition.Value; 
        }
        string text = "?";
        switch (cuc)
        {
            case CanUseCondition.Blocked: text = LocalizationManager.Localize("hero_card_blocked"); break;
            case CanUseCondition.NotEquipped: text = LocalizationManager.Localize("hero_card_notEquipped"); break;
            case CanUseCondition.HeroDead: text = LocalizationManager.Localize("hero_card_heroDead"); break;
            case CanUseCondition.NotCooledDown: text = LocalizationManager.Localize("hero_card_notCooledDown"); break;
            case CanUseCondition.NotEnoughEnergy: text = LocalizationManager.Localize("hero_card_notEnoughEnergy"); break;
            case CanUseCondition.AlreadyInUse: text = LocalizationManager.Localize("hero_card_alreadyInUse"); break;
            default: text = "?"; break;
        }
        PinataTextManager.ShowTextAt(text, position, Color.red);
    }

    void RestorePosition()
    {        
        transform.localPosition = _originalPosition;
    }

    /// <summary>
    /// UpdateData runs first so that the fill and cooldown read the AbilityId of this frame; with
    /// cooldowns hidden the icon is kept fully filled.
    /// </summary>
    void OnUpdate()
    {
        if (_icon.IsNull())
        {
            return;
        }
        UpdateData();
        if (_showCooldown)
        {
            UpdateFill();
            UpdateCooldown();
        }
        else if(_icon.fillAmount != 1) 
        {
            _icon.fillAmount = 1;
        }
        // Records this frame's time and the exception handler's suspended state.
        _lastUpdateTime = Time.realtimeSinceStartup;
        _wasSuspended = ExceptionHandler.Suspended;
    }

    void UpdateData()
    {
        // do not hard cache data via objects, instead update the overall object to reference the current scipt and reuse the UI!
        // eg life and death of players and their hero changes the data for the UI
        var cardId = _cardId;
        // Both ids are captured before the refresh so that a card change and an ability change are
        // each detected on their own.
        var abilityId = AbilityId;
        _cardId = Hero == null ? null : Hero.CardIdForIndex(_cardType, _cardIndex);
        if (_cardId != cardId)
        {
            _cardData = String.IsNullOrEmpty(_cardId) ? null : FortressDataCache.GetTable<CardDataTable>().GetValue(_cardId);
            // UpdateIcon may re-enable the icon here; the ability branch below disables it again
            // if the camera toggle is active.
            UpdateIcon();
            UpdateAbilityID();
        }
        // An empty new ability id clears the ability data and returns before the slide-in and the
        // energy updates.
        if (AbilityId != abilityId)
        {
            HasAbility = !String.IsNullOrEmpty(AbilityId);
            if (!HasAbility)
            {
                _abilityData = null;
                return;
            }
            _abilityData = FortressDataCache.GetTable<AbilityDataTable>().GetValue(AbilityId);
            if (((BattleGameState)BattleGameState).CameraToggle.IsAlive() && ((BattleGameState)BattleGameState).CameraToggle.Activated)
            {
                if (_icon != null)
                {
                    if (_abilityData.abilityType == AbilityType.Weapon || _abilityData.raycast)
                    {
                        _icon.enabled = false;
                        if (_draggable != null)
                        {
                            _draggable.Blocked = true;
                        }
                    }
                }
            }

            // Only one slide-in runs at a time. Disposing the previous one snaps the rect to its
            // original Y before a new slide from the hide Y starts over 0.2 s.
            if (_abilityDisposable != null)
            {
                _abilityDisposable.Dispose();
            }

            var motionDisposable = 
            Easing.ObservableEase(Easing.Function.Linear, 0.2f, _hideRectPosition.y, _originalRectPosition.y)
                .Do(y => { RectTransform.WeakLambda(rectTransform => rectTransform.SetY(y)); })
                .Subscribe();

            _abilityDisposable = Disposable.Create(() =>
            {
                RectTransform.WeakLambda(rectTransform => rectTransform.SetY(_originalRectPosition.y));
                motionDisposable.Dispose();
            });
            UpdateEnergyCost();
            UpdateEnergyGroup();
        }
    }

    string AbilityId { get; set; }

    /// <summary>
    /// With no card data the ability id is empty. An emote takes the first ability listed for its
    /// card, the local hero takes the ability of its owned card, and any other hero takes the
    /// zero-level ability.
    /// </summary>
    void UpdateAbilityID()
    {
        // Emote cards are not inside player decks.  Don't attempt a cache lookup for their abilities.
        if(_cardData.IsNull())
        {
            AbilityId = string.Empty;
            return;
        }
        if (_cardData.cardType == CardType.Emote)
        {
            AbilityId = FortressDataCache.GetTable<CardDataTable>()
                .GetValue(_cardId)
                .abilityId[0];
        }
        else if(Hero.IsLocalHero)
        {
            AbilityId = DecksManagerFactory.Create().GetOwnedCardAbilityId(_cardId);
        }
        else
        {
            AbilityId = DecksManagerFactory.Create().GetZeroLevelAbilityId(_cardId);
        }
    }

    bool HasAbility { get; set; }

    void UpdateFill()
    {
        // The fill rises as the cooldown runs out: a normalized cooldown of 0.25 gives a fill of
        // 0.75, and no ability gives 0.
        var value = HasAbility ? 1 - Hero.GetAbilityCooldownNormalized(AbilityId) : 0;
        if (Mathf.Approximately(_icon.fillAmount, value))
            return;
        _icon.fillAmount = value;
    }

    void UpdateCooldown()
    {
        if (_cooldownText.IsNull())
            return;
        // Remaining seconds are rounded up, so 2.3 shows as "3"; reaching 0 plays a 0.2 s pulse
        // from 1 to 1.1 on the icon and the energy group, and clears the text.
        var cooldown = HasAbility ? Mathf.Ceil(Hero.GetAbilityCooldown(AbilityId)) : 0;
        if (Mathf.Approximately(_prevCooldown, cooldown))
            return;
        if (Mathf.Approximately(cooldown, 0f))
        {
            Easing
            .ObservableEase(Easing.Function.Pulse, 0.2f, 1, 1.1f)
            .Subscribe(n => 
            {
                _icon.transform.SetLocalScale(n);
                if (_energyGroup != null)
                    _energyGroup.transform.SetLocalScale(n);
            })
            .AddTo(_disposables);
        }
        _prevCooldown = cooldown;
        var text = cooldown <= 0f ? string.Empty : cooldown.ToString();
        _cooldownText.text = text;
    }

    void UpdateIcon()
    {
        var cardIconPath = _cardData == null ? string.Empty : _cardData.cardIconPath;
        if (_prevIcon == cardIconPath) return;
        _prevIcon = cardIconPath;
        // The assignment inside the condition enables the icon only for a non-empty path; the
        // behind image copies the loaded sprite when it exists.
        if (_icon.enabled = !String.IsNullOrEmpty(cardIconPath))
        {
            _icon.sprite = ResourceManager.LoadAsset<Sprite>(cardIconPath);
            if(_iconBehind.IsAlive())
            {
                _iconBehind.sprite = _icon.sprite;
            }
        }
    }

    void UpdateEnergyCost()
    {
        if (_energyText == null)
            return;
        // Without an ability the cost counts as 0; the text is rewritten only when the cost
        // differs from the last one written.
        var energyCostValue = HasAbility ? _abilityData.energyCost : 0;
        if (_prevEnergyCost == energyCostValue)
            return;
        _prevEnergyCost = energyCostValue;
        _energyText.text = energyCostValue.ToString();
    }

    void UpdateEnergyGroup()
    {
        if (_energyGroup == null)
            return;
        var energyCostValue = HasAbility ? _abilityData.energyCost : 0;
        // The energy group is hidden for a cost of 0 and shown otherwise.
        _energyGroup.gameObject.SetActive(!energyCostValue.Equals(0));
       
    }


    /// <summary>
    /// Looked up again on every access from the battle state by team, so the button follows
    /// whichever hero currently represents that team.
    /// </summary>
    IHero Hero
    {
        get
        {
            if (_isOpponent)
                return BattleState.HeroForTeam(BattleGameState.OpponentTeam);
            return BattleState.HeroForTeam(BattleGameState.LocalTeam);
        }
    }

    IDraggable Draggable
    {
        get { return _draggable; }
    }
}
