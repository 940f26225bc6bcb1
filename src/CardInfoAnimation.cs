/*
 * Drives an info panel that fades in and animates a counter and fill bar, either for received
 * cards or for a soft or hard currency gain. Each intro builds a list of steps: a fade, or an
 * instant alpha set, then a counter tween running beside a scale tween. Concat plays these in
 * order, so counting starts only after the fade ends. Outro fades alpha back to zero, and OnEnable
 * resets alpha so each showing starts hidden. All subscriptions share one disposable set that is
 * released on destroy, and alpha goes through a CanvasGroup fetched once and cached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using TMPro;
using UnityEngine.UI;
using Zenject;

public class CardInfoAnimation : MonoBehaviour {
    [SerializeField] private TextMeshProUGUI _cardName;
    [SerializeField] private TextMeshProUGUI _rarity;
    [SerializeField] private TextMeshProUGUI _level;
    [SerializeField] private TextMeshProUGUI _xpText;
    [SerializeField] private Image _xpImage;
    [SerializeField] private Image _cardIconImage;

    [SerializeField] private Sprite _shieldImage;
    [SerializeField] private Sprite _gemImage;
    [SerializeField] private Sprite _goldImage;

    /// <summary>
    /// Shared by Intro, CurrencyIntro and Outro and never cleared between calls. An outro started
    /// while an intro is still running leaves both subscriptions active until destroy.
    /// </summary>
    private CompositeDisposable _disposables = new CompositeDisposable();

    private CanvasGroup _canvasGroup;

    #region Zenject Dependencies
    [Inject] private ICardUtility CardUtility;
    [Inject] private ICurrencyManager CurrencyManager;
    [Inject] private IDecksManager DecksManager;
    [Inject] private IFortressDataCache FortressDataCache;
    [Inject] private ILocalizationManager LocalizationManager;
    #endregion

    private void OnEnable() {
        // Starts invisible so the intro fade begins from zero.
        SetAlpha(0);
    }

    public void Intro(string cardId, int cardCount, bool instant)
    {
        List<IObservable<Unit>> observables = new List<IObservable<Unit>>();

        CardDataTable cardDataTable = FortressDataCache.GetTable<CardDataTable>();
        CardData cardData = cardDataTable.GetValue(cardId);

        if (_cardName != null) {
            _cardName.text = LocalizationManager.Localize(cardData.locTitle);
        }

        if (_rarity != null) {
            RarityDataTable rarityDataTable = FortressDataCache.GetTable<RarityDataTable>();
            RarityData rarityData = rarityDataTable.GetValue(cardData.cardRarity);

            _rarity.gameObject.SetActive(true);
            _rarity.text = LocalizationManager.Localize(rarityData.rarityText);
            Color _rarityColor;
            // The rarity colour is parsed from an HTML colour string. If parsing fails, the text
            // keeps whatever colour it already had.
            if(ColorUtility.TryParseHtmlString(rarityData.textColor, out _rarityColor)) {
                _rarity.color = _rarityColor;
            }
            
        }

        int level = DecksManager.GetOwnedCardLevel(cardId);

        if (_level != null) {
            _level.gameObject.SetActive(true);
            // The stored level is zero-based, so owned level 0 displays as "1".
            _level.text = (level + 1).ToString();

            // The icon is set only inside the _level check, and _cardIconImage itself is not
            // null-checked.
            _cardIconImage.sprite = _shieldImage;
        }

        // Fade in
        if (instant)
        {
            observables.Add(Observable.Just(() =>
            {
                SetAlpha(1);
            }));
        }
        else
        {
            // Eases alpha from 0 to 1 with a quadratic ease-in over 0.25, running as the first
            // step of the sequence.
            observables.Add(Easing.ObservableEase(Easing.Function.QuadraticEaseIn, 0.25f, () => { return 0; }, () => { return 1; }).Do(SetAlpha).AsUnitObservable());
        }

        // Update text
        if (_xpText != null && _xpImage != null)
        {
            int countAfter = DecksManager.GetOwnedCardCount(cardId);
            // The owned count already includes the new cards, so the animation starts from the
            // earlier total. For example, owning 7 after receiving 3 starts the counter at 4.
            int countBefore = countAfter - cardCount;
            int? cardCountToUpgrade = CardUtility.CardCountToUpgrade(cardId, level);
            Func<float, float> getSliderValue = Functional.Lambda((float current) =>
            {
                // A null threshold gives an empty bar and a threshold of 0 gives a full one.
                // Otherwise the ratio is capped at 1: needing 10 with 4 owned gives 0.4, and 12
                // owned gives 1.
                if (cardCountToUpgrade == null)
                    return 0;
                else if (cardCountToUpgrade == 0)
                    return 1;
                else
                    return Mathf.Min(1, current / cardCountToUpgrade.Value);
            });
            string cardCountToUpgradeText = CardUtility.CardCountToUpgradeText(cardId, level);

            _xpText.text = CardUtility.FormatCountText(countBefore, cardCountToUpgradeText);
            _xpImage.fillAmount = getSliderValue(countBefore);
     
            observables.Add(
                Observable.WhenAll(
                    Easing.ObservableEase(Easing.Function.Linear, 0.2f, countBefore, countAfter).Do(ease =>
                    {
                        _xpText.text = CardUtility.FormatCountText((int)ease, cardCountToUpgradeText);

                        // The bar moves during the tween only if it started below the upgrade
                        // threshold. Completion still sets the final fill below.
                        if(cardCountToUpgrade != null && countBefore < cardCountToUpgrade.Value) {
                            _xpImage.fillAmount = getSliderValue(ease);
                        }
                    }),
                    Easing.ObservableEase(Easing.Function.BounceEaseOut, 0.2f, 1, 1).Do(ease => _xpImage.GetRectTransform().SetLocalScale(ease))
                )
                .DoOnCompleted(() =>
                {
                    // The final state is written exactly on completion, so the display ends on
                    // countAfter whatever the last truncated tween sample was.
                    _xpImage.GetRectTransform().SetLocalScale(1);
                    _xpText.text = CardUtility.FormatCountText(countAfter, cardCountToUpgradeText);
                    _xpImage.fillAmount = getSliderValue(countAfter);
                })
                .AsUnitObservable()
            );
        }

        // Start animation
        Observable.Concat(observables).Subscribe().AddTo(_disposables);
    }

    public void SoftCurrencyIntro(int cardCount, bool instant)
    {
        string name = LocalizationManager.Localize("ui_gold");
        // The counter runs from the current balance up to balance plus the gain. For example, 100
        // gold with a gain of 25 animates from 100 to 125.
        CurrencyIntro(name, cardCount, CurrencyManager.SoftCurrency.Value + cardCount, instant, false);
    }

    public void HardCurrencyIntro(int cardCount, bool instant)
    {
        string name = LocalizationManager.Localize("ui_gems");
        CurrencyIntro(name, cardCount, CurrencyManager.HardCurrency.Value + cardCount, instant, true);
    }

    private void CurrencyIntro(string name, int cardCount, int finalValue, bool instant, bool isGem)
    {
        List<IObservable<Unit>> observables = new List<IObservable<Unit>>();

        if (_cardName != null)
        {
            _cardName.text = name;
        }

        if (_rarity != null)
        {
            _rarity.gameObject.SetActive(false);
        }

        if (_level != null) {
            _level.gameObject.SetActive(true);
            // Currency rows show no level number, and the icon is picked by isGem.
            _level.text = string.Empty;

            if (isGem)
            {
                _cardIconImage.sprite = _gemImage;
            }
            else
            {
                _cardIconImage.sprite = _goldImage;
            }
        }

        // Fade in
        if (instant)
        {
            observables.Add(Observable.Just(() =>
            {
                SetAlpha(1);
            }));
        }
        else
        {
            observables.Add(Easing.ObservableEase(Easing.Function.QuadraticEaseIn, 0.25f, () => { return 0; }, () => { return 1; }).Do(SetAlpha).AsUnitObservable());
        }

        int countBefore = finalValue - cardCount;
        int countAfter = finalValue;

        Func<float, float> getSliderValue = Functional.Lambda((float current) =>
        {
            // The fill tracks progress across the gain itself. With countBefore 100 and cardCount
            // 25, a tween value of 112.5 gives 0.5, and the value at countAfter gives 1.
            return Mathf.Min(1, (current - countBefore) / cardCount);
        });

        // Update text
        if (_xpText != null && _xpImage != null)
        {
            _xpText.text = countBefore.ToString();

            _xpImage.fillAmount = getSliderValue(countBefore);

            observables.Add(
                Observable.WhenAll(
                    Easing.ObservableEase(Easing.Function.Linear, 0.2f, countBefore, countAfter).Do(ease =>
                    {
                        _xpText.text = ((int)ease).ToString();
                        _xpImage.fillAmount = getSliderValue(ease);
                    }),
                    Easing.ObservableEase(Easing.Function.BounceEaseOut, 0.2f, 1, 1).Do(ease => _xpImage.GetRectTransform().SetLocalScale(ease))
                )
                .DoOnCompleted(() =>
                {
                    _xpImage.GetRectTransform().SetLocalScale(1);
                    // Unlike the card intro, the fill is not reset on completion, so it keeps the
                    // last eased value.
                    _xpText.text = countAfter.ToString();
                })
                .AsUnitObservable()
            );
        }

        // Start animation
        Observable.Concat(observables).Subscribe().AddTo(_disposables);
    }

    public void Outro()
    {
        // Always starts the fade from alpha 1 whatever the current alpha is, and eases down to 0
        // over 0.25 with a quadratic ease-out.
        Easing.ObservableEase(Easing.Function.QuadraticEaseOut, 0.25f, () => { return 1; }, () => { return 0; }).Do(SetAlpha).AsUnitObservable().Subscribe().AddTo(_disposables);
    }

    void OnDestroy()
    {
        _disposables.Dispose();
    }

    private void SetAlpha(float f)
    {
        CanvasGroup.alpha = f;
    }

    private CanvasGroup CanvasGroup
    {
        get
        {
            // GetComponent is called only while the cached field is null. Without a CanvasGroup on
            // this object, SetAlpha fails when it sets alpha.
            if (_canvasGroup == null)
            {
                _canvasGroup = GetComponent<CanvasGroup>();
            }
            return _canvasGroup;
        }
    }
}
