/*
 * Supplies a TableView with leaderboard rows in three modes, Player, World and Region. It switches
 * among them on the "show_player", "show_world" and "show_region" messages or, at start, according
 * to the active toggle. World and Region load in pages of 40, and the next page is requested when
 * the view asks for a cell within 20 rows of the end; the Player mode loads a fixed window around
 * the player's rank instead. Each switch clears the rows and increments _listVersion, so results
 * from an older request are dropped. Online statuses are fetched after each load and polled while
 * the panel is visible, and entry cells call GetOnlineStatus and GetItemDataByUserId for
 * spectating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;
using TMPro;
using UniRx;
using Zenject;
using Tacticsoft;
using UnityEngine;
using UnityEngine.UI;
using TransformMessaging;

[RequireComponent(typeof(ObservableListener))]
public class LeaderboardPanel : MonoBehaviour, ITableViewDataSource, ILeaderboardPanel {
    #region Constants
    private const int kGrowthRate = 40;
    private const int kInitialGrowth = 40;
    /// <summary>
    /// A new page is requested once the view asks for a row within this many rows of the current
    /// end.
    /// </summary>
    private const int kGrowthThreshold = 20;
    /// <summary>
    /// The front-end page index on which this panel is shown; status polling runs only while that
    /// page is current.
    /// </summary>
    private const int kLeaderboardIndexPage = 4;
    /// <summary>
    /// No page is requested once this many rows are held.
    /// </summary>
    private const int kGrowthLimit = 1000;
    private const string kScoreId = "trophies";
    private const string kLeaderboardId_Player = "Trophies_AllTime";
    /// <summary>
    /// Player and World read the same leaderboard and differ only in how rows are loaded.
    /// </summary>
    private const string kLeaderboardId_World = "Trophies_AllTime";
    /// <summary>
    /// The placeholder is filled with the player's country code.
    /// </summary>
    private const string kLeaderboardId_Region = "Trophies_AllTimeRegion.region.{0}";
    private const double kTimeIntervalUpdatingOnlineStatus = 2.5;
    #endregion // Constants

    #region Managers
    [Inject(Id = "FromComponent")]
    private ObservableListener Listener;

    [Inject]
    private IGameSparksManager GameSparksManager;

    [Inject]
    private ILeaderboardManager LeaderboardManager;

    [Inject]
    private IResourceManager ResourceManager;

    [Inject]
    private IUnityObjectManager UnityObjectManager;
    
    [Inject]
    private IOnlineStatusManager OnlineStatusManager;

    [Inject]
    private ITimerManager TimerManager;

    [Inject]
    private IUpdateManager UpdateManager;

    [Inject]
    private IInstanceProvider InstanceProvider;
    #endregion // Managers

    #region Data Members
    [SerializeField]
    private ResourceLink _entryPrefab;

    [SerializeField]
    private ScrollRect _leaderboardScrollRect;

    [SerializeField]
    private ToggleGroup _showToggleGroup;

    [SerializeField]
    private TableView _tableView;
    #endregion // Data Members

    #region Resources
    private CompositeDisposable _disposables = new CompositeDisposable();

    private List<LeaderboardData> _leaderboardData = new List<LeaderboardData>();
    #endregion // Resources

    #region Properties
    private ELeaderboardType? _leaderboardType;
    private Dictionary<ELeaderboardType, string> _leaderboardTypeToId;
    private string _prevDisplayName;
    private GameObject _cellPrefab;
    private float? _rowHeight;
    private string _cellReuseIdentifier;
    /// <summary>
    /// The player's rank stays 1 until the rank observable reports, so a Player view opened before
    /// then is centred on rank 1.
    /// </summary>
    private int _rank = 1;
    /// <summary>
    /// The row count shown to the TableView; it is updated only when a load completes, so rows
    /// still arriving stay hidden until then.
    /// </summary>
    private int _rowCount;
    /// <summary>
    /// Cleared while a page request is outstanding, and set again only after a page comes back
    /// full.
    /// </summary>
    private bool _canGrow;
    /// <summary>
    /// Incremented by every Clear; each request captures it and ignores its results once it has
    /// changed.
    /// </summary>
    private int _listVersion;
    #endregion // Properties

    #region Event Handlers
    [Inject]
    private void OnInject() {
        Listener.ObserveMessage("show_player").Subscribe(_ => ShowPlayer()).AddTo(_disposables);
        Listener.ObserveMessage("show_world").Subscribe(_ => ShowWorld()).AddTo(_disposables);
        Listener.ObserveMessage("show_region").Subscribe(_ => ShowRegion()).AddTo(_disposables);
        // Set here so the table queries this panel for row counts, heights and cells.
        _tableView.dataSource = this;
    }

    private void Start() {
        // Initial view selection waits until the GameSparks manager is ready.
        GameSparksManager.WhenReady().Subscribe(_ => Init()).AddTo(_disposables);
        _prevDisplayName = GameSparksManager.DisplayName;
        GameSparksManager.ObserveDisplayNameChanged().Subscribe(_ => Refresh()).AddTo(_disposables);
        var leaderboardId = kLeaderboardId_Player;
        // The rank comes from the Player leaderboard and is kept current as the observable emits.
        LeaderboardManager.ObserveGetPlayerRank(leaderboardId, ((GameSparksManager)GameSparksManager).UserId).Subscribe(
            rank => _rank = rank).AddTo(_disposables);
        StartUpdatingOnlineStatusWithInterval();
    }

    private void OnDestroy() {
        _disposables.Dispose();
    }
    #endregion // Event Handlers

    #region ScrollView Functions
    public int GetNumberOfRowsForTableView(TableView tableView) {
        return _rowCount;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row) {
        return RowHeight;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row) {
        var cell = (LeaderboardEntryPanel)tableView.GetReusableCell(CellReuseIdentifier);
        if (cell.IsNull()) {
            cell = UnityObjectManager.Instantiate(CellPrefab).GetComponent<LeaderboardEntryPanel>();
        }

        if (row < _leaderboardData.Count) {
            cell.LeaderboardData = _leaderboardData[row];
        }

        // Asking for a cell near the end triggers the next page, so scrolling drives the loading.
        if (ShouldGrow(row)) {
            Grow(kGrowthRate);
        }
        
        return cell;
    }

    public LeaderboardData GetItemDataByUserId(string userId) {
        // Returns null when the user is not among the loaded rows.
        return _leaderboardData.FirstOrDefault(item => item.UserId.Equals(userId));
    }

    public void GetOnlineStatus(Action callback) {
        OnlineStatusManager.GetPlayersOnlineStatus(_leaderboardData.Select(item => item.UserId).ToList()).Subscribe(data => {
            OnStatusUpdated(data);
            if (callback != null) {
                // The callback runs a quarter second after statuses are applied, once for each
                // emitted result.
                TimerManager.InvokeAfterDelay(.25f, callback);
            }
        }).AddTo(_disposables);
    }
    #endregion // ScrollView Functions

    #region Functions
    private void StartUpdatingOnlineStatusWithInterval() {
        var frontEndGameState = InstanceProvider.Get<IFrontEndGameState>();
        if (frontEndGameState == null) {
            Debug.LogWarning("FrontEndGameState is null");
            return;
        }

        // Polls every 2.5 seconds, but only while this object is active and the front end shows
        // the leaderboard page; without a front-end state, no polling starts.
        Observable.Interval(TimeSpan.FromSeconds(kTimeIntervalUpdatingOnlineStatus)).AsObservable()
            .Where(_ => gameObject.activeSelf && frontEndGameState.CurrentPage == kLeaderboardIndexPage)
            .Subscribe(_ => GetOnlineStatus()).AddTo(_disposables);
    }

    private void Init() {
                       
        // Replays the message of the first active toggle's ToggleMessageSender, so the view
        // matches the toggle that is selected; without a group, an active toggle or a sender, the
        // Region view is shown.
        var hasItem = Functional.Evaluate<bool>(() => {
            if (_showToggleGroup.IsNull()) {
                return false;
            }

            var toggleItem = _showToggleGroup.ActiveToggles().FirstOrDefault();
            if (toggleItem.IsNull()) {
                return false;
            }

            var messageSender = toggleItem.GetComponent<ToggleMessageSender>();
            if (messageSender.IsNull()) {
                return false;
            }

            Listener.Receive(messageSender.Message);

            return true;
        });

        if (!hasItem) {
            ShowRegion();
        }
    }

    private void ShowPlayer() {
        LeaderboardType = ELeaderboardType.Player;
    }

    private void ShowWorld() {
        LeaderboardType = ELeaderboardType.World;
    }

    private void ShowRegion() {
        LeaderboardType = ELeaderboardType.Region;
    }

    private void Refresh() {
        for (int i = 0; i < _rowCount; i++) {
            if (_leaderboardData[i].DisplayName == _prevDisplayName) {
                // Fetches the row's cell through the data-source method so the new name is pushed
                // into a cell right away, before the full reload.
                var prevCell = (GetCellForRowInTableView(_tableView, i) as LeaderboardEntryPanel);
                _leaderboardData[i].DisplayName = GameSparksManager.DisplayName;
                prevCell.LeaderboardData = _leaderboardData[i];
                _prevDisplayName = GameSparksManager.DisplayName;
            }
        }
        _tableView.ReloadData();
    }

    private void Clear() {
        // Bumping the version makes any page still in flight discard its results.
        _listVersion++;
        _rowCount = 0;
        _canGrow = true;
        _leaderboardData.Clear();
        // Scrolls back to the top, where a normalized y of 1 is the upper edge.
        _leaderboardScrollRect.normalizedPosition = new Vector2(0, 1);
        _tableView.ReloadData();
    }

    private void Grow(int growth) {
        if (!_canGrow) {
            return;
        }

        // Cleared before the limit check, so reaching the limit keeps growth off until the next
        // Clear.
        _canGrow = false;
        if (_leaderboardData.Count >= kGrowthLimit) {
            return;
        }
        var leaderboardId = LeaderboardTypeToId[_leaderboardType.Value];
        var previousRowCount = _rowCount;
        var rangeMin = _rowCount;
        // For example, with 40 rows loaded and a growth of 40, the range requested is 40 to 80.
        var rangeMax = _rowCount + growth;
        var listVersion = _listVersion;

        LeaderboardManager.ObserveGetLeaderboardRange(leaderboardId, kScoreId, rangeMin, rangeMax).DoOnCompleted(() => {
            if (listVersion != _listVersion) {
                return;
            }
            _rowCount = _leaderboardData.Count;
            // Growth resumes only if the page added rows and the count reached rangeMax. A short
            // page marks the end: 25 rows returned for a 40 to 80 request gives 65, which leaves
            // growth off.
            if (_rowCount != previousRowCount && _rowCount >= rangeMax) {
                _canGrow = true;
            }
            GetOnlineStatus();
            _tableView.ReloadData();
            // Scrolling is enabled only when the list holds 11 or more rows.
            _leaderboardScrollRect.enabled = _leaderboardData.Count < 11 ? false : true;
        }).Subscribe(data => {
            if (listVersion == _listVersion) {
                // Rows are appended as they arrive but stay invisible until completion updates
                // _rowCount.
                _leaderboardData.Add(data);
            }
        }).AddTo(_disposables);
    }

    private void GetOnlineStatus() {
        OnlineStatusManager.GetPlayersOnlineStatus(_leaderboardData.Select(item => item.UserId).ToList()).Subscribe(OnStatusUpdated).AddTo(_disposables);
    }

    private void OnStatusUpdated(List<OnlineStatusData> data) {
        foreach (var statusData in data) {
            // Each status is matched by user id; statuses for ids not in the list are ignored.
            var leaderboardData = _leaderboardData.FirstOrDefault(item => item.UserId == statusData.Id);
            if (leaderboardData != null) {
                leaderboardData.OnlineStatus = statusData.OnlineStatus;
            }
        }
        
        _tableView.ReloadData();
    }

    private void PopulateAroundPlayer(int maxOffset) {
        // The Player window never grows, so paging is switched off.
        _canGrow = false;
        var leaderboardId = LeaderboardTypeToId[_leaderboardType.Value];
        // The window takes maxOffset rows on each side, clamped at 0. For example, rank 50 with an
        // offset of 5 requests 44 to 55, and rank 3 requests 0 to 8.
        var rangeMin = Math.Max(0, _rank - maxOffset - 1);
        var rangeMax = _rank + maxOffset;
        var listVersion = _listVersion;

        LeaderboardManager.ObserveGetLeaderboardRange(leaderboardId, kScoreId, rangeMin, rangeMax).DoOnCompleted(() => {
            if (listVersion != _listVersion) {
                return;
            }
            _rowCount = _leaderboardData.Count;
            _tableView.ReloadData();
            _leaderboardScrollRect.enabled = _leaderboardData.Count < 11 ? false : true;
        }).Subscribe(data => {
            if (listVersion == _listVersion) {
                _leaderboardData.Add(data);
            }
        }).AddTo(_disposables);
    }

    private bool ShouldGrow(int rowToLoad) {
        // Reads the type without a check, so a type must already be set.
        if (_leaderboardType.Value == ELeaderboardType.Player) {
            return false;
        }
        return _canGrow && rowToLoad > _rowCount - kGrowthThreshold;
    }
    #endregion // Functions

    #region Properties
    private ELeaderboardType? LeaderboardType {
        get {
            return _leaderboardType;
        }

        set {
            // Selecting the current type again keeps the loaded rows.
            if (_leaderboardType == value) {
                return;
            }
            _leaderboardType = value;
            Clear();

            // The load starts once the list is seen empty, which Clear has just ensured. Player
            // loads five rows on either side of the rank, and the other modes start with their
            // first page.
            UpdateManager.WhenAsObservable(() => _leaderboardData.Count == 0).Subscribe(_ => {
                if (_leaderboardType.Value == ELeaderboardType.Player) {
                    PopulateAroundPlayer(5);
                } else {
                    Grow(kInitialGrowth);
                }
            }).AddTo(_disposables);
        }
    }

    private Dictionary<ELeaderboardType, string> LeaderboardTypeToId {
        get {
            // Built on first use, so the Region id takes the country code known at that moment and
            // is not rebuilt afterwards.
            if (_leaderboardTypeToId.IsNull()) {
                _leaderboardTypeToId = new Dictionary<ELeaderboardType, string>() {
                    { ELeaderboardType.Player, kLeaderboardId_Player },
                    { ELeaderboardType.World, kLeaderboardId_World },
                    { ELeaderboardType.Region, string.Format(kLeaderboardId_Region, GameSparksManager.CountryCode) }
                };
            }
            return _leaderboardTypeToId;
        }
    }

    private GameObject CellPrefab {
        get {
            if(_cellPrefab.IsNull()) {
                _cellPrefab = ResourceManager.LoadAsset<GameObject>(_entryPrefab.Path);
            }
            return _cellPrefab;
        }
    }

    private float RowHeight {
        get {
            if (_rowHeight.HasValue == false) {
                // Every row uses the prefab's height, measured once.
                _rowHeight = CellPrefab.GetRectTransform().rect.height;
            }
            return _rowHeight.Value;
        }
    }

    private string CellReuseIdentifier {
        get {
            if (string.IsNullOrEmpty(_cellReuseIdentifier)) {
                // Taken from the prefab so that reused cells are found under the same identifier
                // that new cells carry.
                _cellReuseIdentifier = CellPrefab.GetComponent<TableViewCell>().reuseIdentifier;
            }
            return _cellReuseIdentifier;
        }
    }
    #endregion // Properties

    #region Enum
    private enum ELeaderboardType {
        Player,
        World,
        Region,
    }
    #endregion // Enum
}
