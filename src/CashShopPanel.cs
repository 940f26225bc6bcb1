using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

// Manages the view of the Cash Shop
public class CashShopPanel : MonoBehaviour
{
    [Inject] private ICardUtility CardUtility;
    [Inject] private IFortressDataCache FortressDataCache;
    [Inject] private IMedalsManager MedalsManager;
    [Inject] private IMenuStack MenuStack;
    [Inject] private IStoreManager StoreManager;
    [Inject] private ITimerManager TimerManager;

    // Prefab reference objects for each kind of pack panel
    [SerializeField] private PrefabReference[] _chestPanels;
    [SerializeField] private PrefabReference[] _hardCurrencyPanels;
    [SerializeField] private PrefabReference[] _softCurrencyPanels;

    /// <summary>
    /// These are built lazily from the serialized references on first access.
    /// </summary>
    private IList<IStoreItemPanel> _cachedChestPanels;
    private IList<IStoreItemPanel> _cachedHardCurrencyPanels;
    private IList<IStoreItemPanel> _cachedSoftCurrencyPanels;

    // A set of persistent disposable references for rebuilding the panel content
    private CompositeDisposable _disposables = new CompositeDisposable();
    private CompositeDisposable _setupDisposables;

    void Start()
    {
        // Setting up the panel and its links to external data is an asynchronous operation
        WhenReady()
            .Subscribe(_ =>
            {
                // Rebuild the panel as needed
                MedalsManager.ObserveMedalsCount()
                    .Subscribe(SetupAll)
                    .AddTo(_disposables);
            }).AddTo(_disposables);
    }

    // Clean up the references we built up
    void OnDestroy()
    {
        // Going through the setter disposes the current per-rebuild subscriptions before the
        // persistent set is torn down.
        SetupDisposables = null;
        _disposables.Dispose();
    }

    #region StoreItems
    // This method rebuilds the panel from scratch
    private void SetupAll()
    {
        // Setup new lifetime for reference set for store item panel content.
        SetupDisposables = new CompositeDisposable();

        // Orders and groups the items in the database and configures all of the items in the panels
        var chestKeys = StoreChestDataTable.Keys.ToList();
        // Lower sortPriority comes first, so it lands on the lowest-value panel.
        chestKeys = chestKeys.OrderBy(k => StoreChestDataTable[k].sortPriority).ToList();
        SetupStoreItems(chestKeys, ChestPanels, SetupChestStoreItem);

        var hcPackKeys = HCPackDataTable.Keys.ToList();
        hcPackKeys = hcPackKeys.OrderBy(k => HCPackDataTable[k].sortPriority).ToList();
        SetupStoreItems(hcPackKeys, HardCurrencyPanels, SetupHardCurrencyStoreItem);

        var scPackKeys = SCPackDataTable.Keys.ToList();
        scPackKeys = scPackKeys.OrderBy(k => SCPackDataTable[k].sortPriority).ToList();
        SetupStoreItems(scPackKeys, SoftCurrencyPanels, SetupSoftCurrencyStoreItem);

        // This forces a layout rebuild on the next frame so that children objects are positioned properly
        TimerManager.InvokeAfterDelay(0, () =>
        {
            foreach (var r in GetComponentsInChildren<RectTransform>())
            {
                // Every RectTransform is rebuilt, so nested layout groups pick up the new content
                // sizes.
                LayoutRebuilder.ForceRebuildLayoutImmediate(r);
            }
        });
    }

    // Applies the data to the hard currency panel
    private void SetupHardCurrencyStoreItem(string packId, IStoreItemPanel storeItem)
    {
        var d = HCPackDataTable[packId];
        storeItem.TitleKey = d.title;
        // Concatenating with "" turns the result into a string.
        storeItem.SubTitleKey = "" + CardUtility.GetGemCostString(d.hcReward);
        storeItem.ImagePath = d.imagePath;
        // For example, a usdCost of 4.99 shows as "$4.99".
        storeItem.Cost = string.Format("${0}", d.usdCost);

        // Workaround
        (storeItem as StoreItemPanel).RankIcon.SetActive(false);
        (storeItem as StoreItemPanel).CurrencySubTitleObject.SetActive(true);
        (storeItem as StoreItemPanel).ChestSubTitleObject.SetActive(false);

        storeItem.OnClickAsObservable()
            .Subscribe(_ => StoreManager.BuyHC(packId))
            .AddTo(_setupDisposables);
    }

    // Applies the data to the soft currency panel
    private void SetupSoftCurrencyStoreItem(string packId, IStoreItemPanel storeItem)
    {
        var d = SCPackDataTable[packId];
        storeItem.TitleKey = d.title;
        storeItem.SubTitleKey = "" + CardUtility.GetGoldCostString(d.scReward);
        storeItem.ImagePath = d.imagePath;
        storeItem.Cost = CardUtility.GetGemCostString(d.hcCost);

        // Workaround
        (storeItem as StoreItemPanel).RankIcon.SetActive(false);
        (storeItem as StoreItemPanel).CurrencySubTitleObject.SetActive(true);
        (storeItem as StoreItemPanel).ChestSubTitleObject.SetActive(false);

        storeItem.OnClickAsObservable()
        .Subscribe(_ => OpenGoldMenu(packId))
        .AddTo(_setupDisposables);
    }

    // Applies the data to the chest currency panel
    private void SetupChestStoreItem(string chestId, IStoreItemPanel storeItem)
    {
        var d = StoreChestDataTable[chestId];
        // This level is read fresh on each rebuild, which runs on every medal count change.
        int medalsLevel = MedalsManager.MedalsLevel;

        storeItem.TitleKey = d.title;
        storeItem.SubTitleKey = MedalsManager.DescriptionKeyForMedalLevel(MedalsManager.MedalsLevel);
        storeItem.ImagePath = d.imagePath;
        // The cost list is indexed by the current medal level, so it needs an entry for every
        // level the player can reach.
        storeItem.Cost = CardUtility.GetGemCostString(d.medalLevelToCost[medalsLevel]);

        // Workaround
        (storeItem as StoreItemPanel).RankIcon.SetActive(true);
        (storeItem as StoreItemPanel).CurrencySubTitleObject.SetActive(false);
        (storeItem as StoreItemPanel).ChestSubTitleObject.SetActive(true);

        storeItem.OnClickAsObservable()
            .Subscribe(_ => OpenChestMenu(chestId))
            .AddTo(_setupDisposables);
    }

    // Opens a chest menu with the pack ID
    private void OpenChestMenu(string chestId)
    {
        // A menu is pushed only when the stack is empty, so a second click can't open a menu over
        // another one.
        if (MenuStack.Count > 0) return;

        MenuStack.PushMenu("Menus/ChestInfoMenu", new ChestInfoController.MenuParameters(chestId), false);
    }

    // Opens the gold menu with the pack ID
    private void OpenGoldMenu(string packId)
    {
        // A menu is pushed only when the stack is empty, so a second click can't open a menu over
        // another one.
        if (MenuStack.Count > 0) return;

        MenuStack.PushMenu("Menus/GoldInfoMenu", new GoldInfoController.MenuParameters(packId), false);
    }

    // Sets up a list of store item panels, disabling the ones with nothing to display
    private void SetupStoreItems(IList<string> sortedKeys, IList<IStoreItemPanel> storeItems, System.Action<string, IStoreItemPanel> setupStoreItem)
    {
        var panelsUsed = 0;

        foreach (var key in sortedKeys)
        {
            // Keys beyond the number of panels are logged and dropped. For example, six chests
            // with four panels shows only the first four keys.
            if (panelsUsed >= storeItems.Count)
            {
                UnityEngine.Debug.LogError("Too many store items in table! (More than " + storeItems.Count + ")");
                break;
            }

            var storeItem = storeItems[panelsUsed];
            panelsUsed += 1;
            // A panel hidden by an earlier rebuild is re-enabled before it is filled.
            storeItem.Enabled = true;
            setupStoreItem(key, storeItem);
        }

        // Panels left over are hidden, so an empty table hides every panel in the group.
        for (var i = panelsUsed; i < storeItems.Count; i += 1)
        {
            var storeItem = storeItems[i];
            storeItem.Enabled = false;
        }
    }

    // Provides convenience access to the data tables
    private StoreChestDataTable StoreChestDataTable { get { return FortressDataCache.GetTable<StoreChestDataTable>(); } }
    private SCPackDataTable SCPackDataTable { get { return FortressDataCache.GetTable<SCPackDataTable>(); } }
    private HCPackDataTable HCPackDataTable { get { return FortressDataCache.GetTable<HCPackDataTable>(); } }

    // Provides access to the sets of panels in order of increasing value
    private IList<IStoreItemPanel> ChestPanels
    {
        get
        {
            if (_cachedChestPanels.IsNull())
            {
                // The serialized references are reversed so the list runs in increasing value. The
                // result is cached on first use, so it needs every reference instantiated, which
                // WhenReady waits for.
                _cachedChestPanels = _chestPanels.Reverse().Select(r => r.Instantiated.Value.GetComponent<IStoreItemPanel>()).ToList();
            }
            return _cachedChestPanels;
        }
    }
    private IList<IStoreItemPanel> HardCurrencyPanels
    {
        get
        {
            if (_cachedHardCurrencyPanels.IsNull())
            {
                // Reversed into increasing-value order and cached once, so every reference must
                // already be instantiated.
                _cachedHardCurrencyPanels = _hardCurrencyPanels.Reverse().Select(r => r.Instantiated.Value.GetComponent<IStoreItemPanel>()).ToList();
            }
            return _cachedHardCurrencyPanels;
        }
    }
    private IList<IStoreItemPanel> SoftCurrencyPanels
    {
        get
        {
            if (_cachedSoftCurrencyPanels.IsNull())
            {
                // Reversed into increasing-value order and cached once, so every reference must
                // already be instantiated.
                _cachedSoftCurrencyPanels = _softCurrencyPanels.Reverse().Select(r => r.Instantiated.Value.GetComponent<IStoreItemPanel>()).ToList();
            }
            return _cachedSoftCurrencyPanels;
        }
    }
    #endregion

    // Gives the reference disposable provider the right lifetime
    private CompositeDisposable SetupDisposables
    {
        get { return _setupDisposables; }
        set
        {
            // Disposing the previous set drops every click subscription from the last rebuild, so
            // repeated rebuilds never stack handlers on the same panel.
            if (_setupDisposables != null) _setupDisposables.Dispose();
            _setupDisposables = value;
        }
    }

    #region Controller

    // Gets an observable for notifying when the store content is ready in both the panel object and the data itself
    private IObservable<Unit> WhenReady()
    {
        var panelReferences = _chestPanels.Concat(_hardCurrencyPanels).Concat(_softCurrencyPanels);
        // Each reference yields its first non-null instance and then completes. WhenAll needs
        // every source to complete before it emits.
        var panelObject = panelReferences.Select(p => p.Instantiated.Where(i => !i.IsNull()).Take(1)).WhenAll().AsUnitObservable();
        // This emits once, only after the panels, the data cache and the medals manager have all
        // finished becoming ready.
        return Observable.WhenAll(
            panelObject,
            FortressDataCache.WhenReady(),
            MedalsManager.WhenReady());
    }
    #endregion
    #region Logging functions
    /// <summary>
    /// Calls to this method are removed at compile time unless DEBUG_LOG is defined.
    /// </summary>
    [Conditional("DEBUG_LOG")]
    private void DebugLog(object msg)
    {
        DebugEx.Log(msg);
    }
    #endregion
}
