/*
 * Shows the rewards for a completed quest or medal increase passed in MenuParams as
 * QuestCompletionParams. Zenject calls both inject methods: one builds the decks manager from its
 * factory, the other plays the scale-in and, one second later, accepts a single tap that plays a
 * sound, scales the contents down, pops the popup stack and fires the caller's continue event.
 * Initialize picks the title and title image from the completion type, using the decks manager for
 * hero-level quests, and shows only the reward blocks that have a value.
 */
using System;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class QuestCompletionPopupController : MonoBehaviour, IMenuControllerParameters, IMenuControllerInitialize
{
    [SerializeField]
    TextMeshProUGUI _title;

    [SerializeField]
    TextMeshProUGUI _subTitle;

    [SerializeField]
    GameObject _rewardsContainer;

    [SerializeField]
    Image _titleImage;

    [SerializeField]
    RectTransform _contents;

    [Header("Chest Reward")]
    [SerializeField]
    GameObject _chestObject;

    [SerializeField]
    Image _chestImage;

    [SerializeField]
    TextMeshProUGUI _chestText;

    [Header("Weapon Reward")]
    [SerializeField]
    GameObject _weaponObject;

    [SerializeField]
    Image _weaponImage;

    [SerializeField]
    TextMeshProUGUI _weaponText;

    [Header("HC Reward")]
    [SerializeField]
    GameObject _hcObject;

    [SerializeField]
    TextMeshProUGUI _hcText;

    [Header("SC Reward")]
    [SerializeField]
    GameObject _scObject;

    [SerializeField]
    TextMeshProUGUI _scText;

    [Header("XP Reward")]
    [SerializeField]
    GameObject _xpObject;

    [SerializeField]
    TextMeshProUGUI _xpText;

    CompositeDisposable _disposables = new CompositeDisposable();

    /// <summary>
    /// Not injected directly; built by the second OnInject from DecksManagersFactory.
    /// </summary>
    IDecksManager DecksManager;
    [Inject] IFortressDataCache FortressDataCache;
    [Inject] IResourceManager ResourceManager;
    [Inject] ITimerManager TimerManager;

    const string kAudioBlockPath = "Audio/AudioBlocks/ui/ui_focusLoss";
    [Inject] IAudioManager AudioManager;
    [Inject] ILocalizationManager LocalizationManager;
    [Inject(Id = "PopupStack")] IMenuStack PopupStack;


    QuestCompletionParams Params { get { return (QuestCompletionParams)MenuParams; } }
    public object MenuParams { get; set; }

    public class QuestCompletionParams
    {
        public string Title;
        public string SubTitle;
        public CompleteConditionType Comcond;
        public string ChestId;
        public string WeaponId;
        public int HcCount;
        public int ScCount;
        public int XpCount;
        /// <summary>
        /// When true, the title comes from Title and the reward container is hidden, whatever
        /// Comcond holds.
        /// </summary>
        public bool IsMedalIncrement;
        public IObservable<Unit> ObserveContinue { get { return Observable.FromEvent(e => _onContinue += e, e => _onContinue -= e); } }
        public event Action _onContinue;
        public void Continue_Internal() { _onContinue.SafeEvaluate(); }
    }

    [Inject]
    void OnInject(ITouchInput TouchInput)
    {
        // The one-second delay keeps a tap made while the popup appears from dismissing it, and
        // First() takes a single tap, so pop and continue happen once without a closing flag.
        TimerManager.ObserveAfter(1.0f).Subscribe(_ =>
        {
            TouchInput.ObserveTap().First().Subscribe(__ =>
            {
                AudioManager.PlaySFX(kAudioBlockPath);
                if (_contents.IsAlive())
                {
                    Easing.ObservableEase(Easing.Function.BackEaseIn, time: 0.2f, from: 1.0f, to: 0.9f).Subscribe(f =>
                    {
                        if (_contents.IsAlive()) _contents.SetLocalScale(f);
                        // Popping and continuing wait until the eased scale reaches its 0.9 end
                        // value.
                        if (f <= 0.9f)
                        {
                            PopupStack.PopMenu(false);
                            Params.Continue_Internal();
                        }
                    }).AddTo(_disposables);
                }
                else
                {
                    PopupStack.PopMenu(false);
                    Params.Continue_Internal();
                }
            }).AddTo(_disposables);
        }).AddTo(_disposables);

        if (_contents.IsAlive())
        {
            // Contents open at 90% scale and ease to full size over 0.2 s.
            _contents.SetLocalScale(0.9f);
            Easing.ObservableEase(Easing.Function.BackEaseOut, time: 0.2f, from: 0.9f, to: 1.0f).Subscribe(f => { if (_contents.IsAlive()) _contents.SetLocalScale(f); }).AddTo(_disposables);
        }
    }

    void Update()
    {
        // Rebuilds every child layout each frame so the reward blocks resize after their text and
        // active state change.
        foreach (var rectTr in transform.GetComponentsInChildren<RectTransform>())
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTr);
        }
    }

    void OnDestroy()
    {
        _disposables.Dispose();
    }

    [Inject]
    void OnInject(DecksManagersFactory decksManagersFactory)
    {
        DecksManager = decksManagersFactory.Create();
    }

    public void Initialize()
    {
        // The container is only hidden here, never shown, so it keeps its scene state when
        // IsMedalIncrement is false.
        if (_rewardsContainer != null)
        {
            if (Params.IsMedalIncrement)
            {
                _rewardsContainer.SetActive(false);
            }
        }
        //Set title
        if (_title != null)
        {
            // Title precedence: a medal increment uses Title, then a hero-level condition builds a
            // localized line naming the selected hero, then a player-level condition uses its
            // fixed localized line, and any other condition falls back to Title.
            if (Params.IsMedalIncrement)
            {
                _title.text = Params.Title;
            }
            else
            if (Params.Comcond == CompleteConditionType.HeroLevel)
            {
                string heroId = DecksManager.GetSelectedHero();
                var heroData = FortressDataCache.GetTable<HeroDataTable>().GetValue(heroId);
                // The hero's display name comes from the first unit listed for the hero, so its
                // unitId must have at least one entry.
                var unitData = FortressDataCache.GetTable<UnitDataTable>().GetValue(heroData.unitId[0]);
                string heroLocName = LocalizationManager.Localize(unitData.locName);
                // The localized hero name is passed as an argument to the
                // "questCompletion_herolevel" key.
                _title.text = LocalizationManager.Localize("questCompletion_herolevel", heroLocName);
            }
            else
            if (Params.Comcond == CompleteConditionType.PlayerLevel)
            {
                _title.text = LocalizationManager.Localize("questCompletion_playerlevel");
            }
            else
            {
                _title.text = Params.Title;
            }
        }

        if (_subTitle != null)
        {
            _subTitle.text = Params.SubTitle;
        }

        // The title image is shown for medal, hero-level and player-level completions and hidden
        // otherwise; only the hero-level case replaces its sprite, with the selected hero's weapon
        // menu image.
        if (_titleImage != null)
        {
            if (Params.IsMedalIncrement)
            {
                _titleImage.gameObject.SetActive(true);
            }
            else
            if (Params.Comcond == CompleteConditionType.HeroLevel)
            {
                _titleImage.gameObject.SetActive(true);
                //set weapon image
                string heroId = DecksManager.GetSelectedHero();
                var heroData = FortressDataCache.GetTable<HeroDataTable>().GetValue(heroId);
                _titleImage.sprite = ResourceManager.LoadAsset<Sprite>(heroData.weaponSelectMenuImagePath);
            }
            else
            if (Params.Comcond == CompleteConditionType.PlayerLevel)
            {
                _titleImage.gameObject.SetActive(true);
            }
            else
            {
                _titleImage.gameObject.SetActive(false);
            }

        }

        if (_chestObject != null)
        {
            // A null or empty chest id hides the chest block; otherwise its icon and localized
            // name come from the chest table.
            if (!string.IsNullOrEmpty(Params.ChestId))
            {
                _chestObject.SetActive(true);
                var chestData = FortressDataCache.GetTable<ChestDataTable>().GetValue(Params.ChestId);

                //chest image
                if (_chestImage != null)
                {
                    _chestImage.sprite = ResourceManager.LoadAsset<Sprite>(chestData.iconPath);
                }

                //chest text
                if (_chestText != null)
                {
                    _chestText.text = LocalizationManager.Localize(chestData.locKey);
                }
            }
            else
            {
                _chestObject.SetActive(false);
            }
        }

        if (_weaponObject != null)
        {
            if (!string.IsNullOrEmpty(Params.WeaponId))
            {
                _weaponObject.SetActive(true);
                // Weapon rewards are looked up in the card table and use the card's chest-only
                // icon path.
                var weaponData = FortressDataCache.GetTable<CardDataTable>().GetValue(Params.WeaponId);

                //weapon image
                if (_weaponImage != null)
                {
                    _weaponImage.sprite = ResourceManager.LoadAsset<Sprite>(weaponData.cardIconPathChestOnly);
                }

                //weapon text
                if (_weaponText != null)
                {
                    _weaponText.text = LocalizationManager.Localize(weaponData.locTitle);
                }
            }
            else
            {
                _weaponObject.SetActive(false);
            }
        }

        if (_hcObject != null)
        {
            // Currency and XP blocks show only for counts above zero; for example HcCount 0 and
            // ScCount 150 hide the HC block and show "150" in the SC block.
            if (Params.HcCount > 0)
            {
                _hcObject.SetActive(true);
                _hcText.text = Params.HcCount.ToString();
            }
            else
            {
                _hcObject.SetActive(false);
            }
        }

        if (_scObject != null)
        {
            if (Params.ScCount > 0)
            {
                _scObject.SetActive(true);
                _scText.text = Params.ScCount.ToString();
            }
            else
            {
                _scObject.SetActive(false);
            }
        }

        if (_xpObject != null)
        {
            if (Params.XpCount > 0)
            {
                _xpObject.SetActive(true);
                _xpText.text = Params.XpCount.ToString();
            }
            else
            {
                _xpObject.SetActive(false);
            }
        }

        //HACK:: Container甯冲眬瀹炵幇鍑烘潵鍓嶅厛reset
        gameObject.SetActive(false);
        // Switching the root off and on again sends OnDisable and OnEnable to it and its active
        // children once every block's active state is final.
        gameObject.SetActive(true);
    }
}
