/*
 * Popup for buying a soft-currency pack. MenuParams holds a MenuParameters with the pack id, and
 * Initialize looks the pack up in SCPackDataTable to fill the icon, title, reward amount and gem
 * cost, then plays the pack's select sound if one is set. OnInject eases the contents in and
 * listens for "cancel", which shrinks and pops the menu, and "buy", which shrinks, pops and then
 * calls BuySC. One CompositeDisposable holds the subscriptions until OnDestroy.
 */
using System;
using TransformMessaging;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;

[RequireComponent(typeof(TransformMessaging.ObservableListener))]
public class GoldInfoController : MonoBehaviour, IMenuControllerParameters, IMenuControllerInitialize
{    
    [Serializable]
    public class MenuParameters
    {
        public MenuParameters(string packId)
        {
            PackId = packId;
        }

        public string PackId { get; private set; }
    }

    [Header("Title Bar")]
    [SerializeField]
    private Image _goldIcon = null;
    [SerializeField]
    private TextMeshProUGUI _goldName = null;

    [Header("Rewards")]
    [SerializeField]
    private TextMeshProUGUI _goldRewardText = null;

    [Header("Buy Panel")]
    [SerializeField]
    private TextMeshProUGUI _buyCostText = null;

    [SerializeField]
    private RectTransform _contents = null;

    [Inject] private IAudioManager AudioManager;
    [Inject] private ICardUtility CardUtility;
    [Inject] private IFortressDataCache FortressDataCache;
    [Inject] private ILocalizationManager LocalizationManager;
    [Inject] private IMenuStack MenuStack;
    [Inject] private IResourceManager ResourceManager;
    [Inject] private IStoreManager StoreManager;    

    public object MenuParams { get; set; }

    /// <summary>
    /// Throws InvalidCastException if MenuParams holds another type; if it is null, reading PackId
    /// throws.
    /// </summary>
    private MenuParameters TypedParameters { get { return (MenuParameters)MenuParams; } }
    /// <summary>
    /// Each access looks up the table again by the current pack id.
    /// </summary>
    private SCPackData SCPackData
    {
        get
        {
            string packId = TypedParameters.PackId;
            return FortressDataCache.GetTable<SCPackDataTable>().GetValue(packId);
        }
    }

    private CompositeDisposable _disposables = new CompositeDisposable();

    public void Initialize()
    {
        SCPackData packData = SCPackData;

        _goldIcon.sprite = ResourceManager.LoadAsset<Sprite>(packData.popupImagePath);
        _goldName.SetText(LocalizationManager.Localize(packData.title));
        _goldRewardText.SetText(packData.scReward.ToString());
        _buyCostText.SetText(CardUtility.GetGemCostString(packData.hcCost));

        string selectSound = SCPackData.selectAudio;
        if (!string.IsNullOrEmpty(selectSound))
        {
            AudioManager.PlaySFX(selectSound);
        }
    }

    [Inject]
    private void OnInject() {
        // A fresh set is created before any subscription is added to it.
        _disposables = new CompositeDisposable();

        var messaging = this.RequireComponent<ObservableListener>();
        messaging.ObserveMessage("cancel")
            .Subscribe(_ => {
                if (_contents.IsAlive()) {
                    // Eases from 1 to 0.9 over 0.2 s and pops once the value reaches the end value
                    // 0.9.
                    Easing.ObservableEase(Easing.Function.BackEaseIn, 0.2f, 1f, 0.9f).Subscribe(f =>
                    {
                        if (_contents.IsAlive()) {
                            _contents.SetLocalScale(f);
                        }
                        if (f <= 0.9f) {
                            MenuStack.PopMenu(false);
                        }
                    }).AddTo(_disposables);
                }
                else {
                    MenuStack.PopMenu(false);
                }
            }
        ).AddTo(_disposables);
        messaging.ObserveMessage("buy")
            .Subscribe(_ => Buy())
            .AddTo(_disposables);

        if (_contents.IsAlive()) {
            _contents.SetLocalScale(0.9f);
            Easing.ObservableEase(Easing.Function.BackEaseOut, 0.2f, 0.9f, 1f).Subscribe(f =>
            {
                if (_contents.IsAlive()) {
                    _contents.SetLocalScale(f);
                }
            }).AddTo(_disposables);
        }
    }

    private void OnDestroy()
    {
        _disposables.Dispose();
    }

    private void Buy()
    {
        // The pack id is captured before the ease so the purchase after the pop still has it.
        string packId = TypedParameters.PackId;
        if (_contents.IsAlive()) {
            Easing.ObservableEase(Easing.Function.BackEaseIn, 0.2f, 1f, 0.9f).Subscribe(f =>
            {
                if (_contents.IsAlive()) {
                    _contents.SetLocalScale(f);
                }
                if (f <= 0.9f) {
                    // In both branches the menu is popped before BuySC is called.
                    MenuStack.PopMenu(false);
                    StoreManager.BuySC(packId);
                }
            }).AddTo(_disposables);
        }
        //immediately dismiss menu if _contents is missing
        else {
            MenuStack.PopMenu(false);
            StoreManager.BuySC(packId);
        }
    }
}
