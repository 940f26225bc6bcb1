/*
 * Shows the contest reported by the contest manager. Before a contest exists it shows a not-ready
 * cover; before it starts, a cover with a spinning clock; in every case with an id it shows a
 * name, background, countdown and a paged leaderboard fed to a TableView. Start subscribes to
 * contest changes, asks for an available event once GameSparks is ready and again when an inbox
 * message is deleted, and starts polling players' online status. OnContestChanged clears the list
 * when the contest id or participation changes and requests the first page. Later cell requests
 * call Grow for further pages, and OnGetItems appends each reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tacticsoft;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Used for showing the current online and active event.
/// </summary>
[RequireComponent(typeof(TransformMessaging.ObservableListener))]
public class EventsPanel : MonoBehaviour, ITableViewDataSource, ILeaderboardPanel
{
    [Inject(Id = "FromComponent")] private TransformMessaging.ObservableListener Listener;

    /// <summary>
    /// Cover laid over the panel while no contest exists or the contest has not started; the clock
    /// parts are shown and animated only in the not-started case.
    /// </summary>
    [SerializeField] private GameObject _cover;
    [SerializeField] private TextMeshProUGUI _coverTitle;
    [SerializeField] private Image _coverClock;
    [SerializeField] private Image _coverClockHand;
    [SerializeField] private TextMeshProUGUI _coverClockText;

    [SerializeField] private Image _background;
    /// <summary>
    /// Used when the contest has neither a background URL nor a local image path.
    /// </summary>
    [SerializeField] private Sprite _fallbackBackgroundImage;

    [SerializeField] private TextMeshProUGUI _nameText;
    [SerializeField] private TextMeshProUGUI _timerText;
    [SerializeField] private TextMeshProUGUI _endedText;

    [SerializeField] private Button _showInfoButton;

    [SerializeField] private ResourceLink _entryPrefab;
    [SerializeField] private ScrollRect _leaderboardScrollRect;

    [SerializeField] private TableView _tableView;
    /// <summary>
    /// Loaded lazily by CellPrefab from the path in _entryPrefab.
    /// </summary>
    private GameObject _cellPrefab;

    /// <summary>
    /// Cached on first use from the prefab's RectTransform height; every row reports the same
    /// height.
    /// </summary>
    private float? _rowHeight;
    private string _cellReuseIdentifier;

    /// <summary>
    /// Rows per leaderboard page: each request asks for the range _rowCount to _rowCount + 40.
    /// </summary>
    private const Int32 kGrowthRate = 40;
    /// <summary>
    /// A page is requested once a cell within 20 rows of the loaded end is asked for.
    /// </summary>
    private const Int32 kGrowthThreshold = 20;
    /// <summary>
    /// Seconds between online status polls.
    /// </summary>
    private const Double kTimeIntervalUpdatingOnlineStatus = 2.5;
    /// <summary>
    /// Value of IFrontEndGameState.CurrentPage at which online status polling is allowed to run.
    /// </summary>
    private const Int32 kLeaderboardIndexPage = 4;

    /// <summary>
    /// Hides the cover when the start time arrives; disposed and replaced on each not-started
    /// contest change.
    /// </summary>
    private IDisposable _startTimerDisposable;
    /// <summary>
    /// Drives the cover clock animation every 0.1 seconds; disposed and replaced on each
    /// not-started contest change.
    /// </summary>
    private IDisposable _clockTimerDisposable;

    /// <summary>
    /// Created in Start and disposed in OnDestroy; leaderboard, image and status requests are added
    /// to it as they are made.
    /// </summary>
    private UniRx.CompositeDisposable _disposables;

    private List<LeaderboardData> _leaderboardData = new List<LeaderboardData>();
    /// <summary>
    /// Row count reported to the TableView; set to _leaderboardData.Count after each non-empty page
    /// and reset to 0 by Clear.
    /// </summary>
    private Int32 _rowCount;
    private ContestData _currentData;
    /// <summary>
    /// False while a page request is in flight, so Grow sends at most one at a time; set back to
    /// true when a non-null page arrives.
    /// </summary>
    private Boolean _canGrow = true;
    /// <summary>
    /// Ends the UpdateTimer coroutine loop once OnDestroy has run.
    /// </summary>
    private Boolean _destroyed;

    [Inject] private IGameSparksManager GameSparksManager;
    [Inject] private IContsetManager ContestManager;
    [Inject] private IResourceManager ResourceManager;
    [Inject] private IUnityObjectManager UnityObjectManager;
    [Inject] private IMenuStack MenuStack;
    [Inject] private IWebImageManager WebImageManager;
    [Inject] private ILocalizationManager LocalizationManager;
    [Inject] private IOnlineStatusManager OnlineStatusManager;
    [Inject] private IInstanceProvider InstanceProvider;
    [Inject] private ITimerManager TimerManager;
    [Inject] private IInboxManager InboxManager;

    public Int32 GetNumberOfRowsForTableView(TableView tableView)
    {
        return _rowCount;
    }

    public Single GetHeightForRowInTableView(TableView tableView, Int32 row)
    {
        return RowHeight;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, Int32 row)
    {
        // Takes a pooled cell with the prefab's reuse identifier, or instantiates a new one from
        // the prefab when none is free.
        var cell = (LeaderboardEntryPanel)tableView.GetReusableCell(CellReuseIdentifier);
        if (cell.IsNull())
            cell = UnityObjectManager.Instantiate(CellPrefab).GetComponent<LeaderboardEntryPanel>();

        if(row < _leaderboardData.Count)
            cell.LeaderboardData = _leaderboardData[row];

        // Asking for rows near the loaded end pages in more; with 40 rows loaded, any row above 20
        // calls Grow.
        if (ShouldGrow(row))
            Grow();

        return cell;
    }

    public LeaderboardData GetItemDataByUserId(String userId)
    {
        // Returns null when no loaded entry has that user id.
        return _leaderboardData.FirstOrDefault(item => item.UserId.Equals(userId));
    }

    /// <summary>
    /// Public variant that runs callback 0.25 seconds after the statuses are applied; a null
    /// callback is allowed.
    /// </summary>
    public void GetOnlineStatus(Action callback)
    {
        OnlineStatusManager.GetPlayersOnlineStatus(_leaderboardData.Select(item => item.UserId).ToList())
            .Subscribe(data =>
            {
                OnStatusUpdated(data);

                if (callback != null)
                    TimerManager.InvokeAfterDelay(0.25f, callback);
            })
            .AddTo(_disposables);
    }

    public void Refresh()
    {
        // The result arrives through the ObserveContestChanged subscription made in Start, not as
        // a return value.
        ContestManager.FindAvailableEvent();
    }

    private void Start()
    {
        _destroyed = false;
        _nameText.text = String.Empty;

        // Set before any data flows in, so the table's row and cell queries reach this panel.
        _tableView.dataSource = this;

        _disposables = new CompositeDisposable();

        ContestManager.ObserveContestChanged()
            .Subscribe(OnContestChanged)
            .AddTo(_disposables);

        // The event search waits for the GameSparks backend to report ready.
        GameSparksManager.WhenReady()
            .Subscribe(_ => ContestManager.FindAvailableEvent())
            .AddTo(_disposables);

        // The claimed reward may be the shown contest's; asked again, the server gives the contest that follows.
        InboxManager.ObserveMessageDeleted()
            .Subscribe(_ => Refresh())
            .AddTo(_disposables);

        _showInfoButton.onClick.AsObservable()
            .Subscribe(_ => ShowDetails())
            .AddTo(_disposables);

        // Polling is set up once here and then filtered on every tick.
        StartUpdatingOnlineStatusWithInterval();
    }

    public void OnContestChanged(ContestData data)
    {
        // No contest or one without an id: shows the not-ready cover, hides the clock and the info
        // button, and returns before current data, background or leaderboard are touched.
        if (data.IsNull() || String.IsNullOrEmpty(data.Id))
        {
            _cover.SetActive(true);
            _coverTitle.SetText(LocalizationManager.Localize("event_not_ready"));

            _coverClock.transform.parent.gameObject.SetActive(false);
            _coverClock.gameObject.SetActive(false);
            _coverClockHand.gameObject.SetActive(false);
            _coverClockText.SetText(LocalizationManager.Localize("event_not_ready_details"));

            _showInfoButton.gameObject.SetActive(false);
            return;
        }

        if (!data.IsStarted())
        {
            // Fill fraction of the clock, captured by the animation closure below and shared by
            // all its ticks.
            var remainProportion = 1.0f;
            _cover.SetActive(true);
            _coverTitle.SetText(LocalizationManager.Localize(data.Name));

            _coverClock.transform.parent.gameObject.SetActive(true);
            _coverClock.gameObject.SetActive(true);
            _coverClock.fillAmount = remainProportion;
            _coverClockHand.gameObject.SetActive(true);
            var rect = _coverClockHand.GetRectTransform();
            _coverClockText.SetText(LocalizationManager.Localize("event_startsTime", LocalizationManager.ToFullReadableString(data.TillStart())));

            // Any earlier countdown and clock animation are disposed first, so only the latest
            // contest's timers run.
            if (_startTimerDisposable != null)
                _startTimerDisposable.Dispose();
            _startTimerDisposable = TimerManager.ObserveAfter(data.TillStart())
                .Subscribe(_ => _cover.SetActive(false));

            if (_clockTimerDisposable != null)
                _clockTimerDisposable.Dispose();
            // Each 0.1 s tick takes 0.05 off the fill and wraps to 1 below zero, so one sweep
            // takes about 2 s; the first tick turns 1.0 into 0.95 and the hand to 342 degrees. The
            // loop is decorative and does not track the real time left.
            _clockTimerDisposable = Observable.Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(0.1f))
                .Subscribe(_ =>
                    {
                        remainProportion -= 0.05f;
                        if (remainProportion < 0)
                            remainProportion = 1f;
                        rect.localEulerAngles = new Vector3(rect.localEulerAngles.x, rect.localEulerAngles.y, remainProportion*360);
                        _coverClock.fillAmount = remainProportion;
                    });
        }
        else
        {
            // Started contests, ended ones included, show no cover.
            _cover.SetActive(false);
        }

        _showInfoButton.gameObject.SetActive(true);

        var previousData = _currentData;
        _currentData = data;
        // The leaderboard is emptied only on first load, a new contest id or a change in
        // participation; a repeat of the same contest keeps its loaded rows.
        if (previousData == null || previousData.Id != data.Id || previousData.IsParticipating != data.IsParticipating)
            Clear();

        if (!_background.IsNull() && _currentData != null)
        {
            // Cleared first so the previous contest's image is not left showing while the new one
            // loads.
            _background.sprite = null;
            if (!String.IsNullOrEmpty(_currentData.BackgroundUrl))
            {
                WebImageManager.GetImage(_currentData.BackgroundUrl)
                    .Subscribe(texture =>
                    {
                        // Crops the sprite to at most the image's on-screen size, starting at the
                        // texture's lower-left corner; a 2048x1024 texture in a 600x300 rect gives
                        // a 600x300 sprite.
                        var rect = _background.gameObject.GetRectTransform().rect;
                        var rectConstraied = new Rect(0, 0, Mathf.Min(texture.width, rect.size.x), Mathf.Min(texture.height, rect.size.y));
                        _background.sprite = Sprite.Create(texture, rectConstraied, Vector2.zero);
                    })
                    .AddTo(_disposables);
            }
            else if (!String.IsNullOrEmpty(_currentData.BackgroundImagePath))
            {
                // Used only when there is no background URL.
                ResourceManager.LoadAssetAsync<Sprite>(_currentData.BackgroundImagePath)
                    .Subscribe(sprite => _background.sprite = sprite)
                    .AddTo(_disposables);
            }
            else
            {
                Debug.LogError("Image asset not found!");
                _background.sprite = _fallbackBackgroundImage;
            }
        }

        _nameText.SetText(_currentData == null ? "EVENT DATA MISSING" : LocalizationManager.Localize(_currentData.Name));

        // Pages are fetched only for a started contest that differs from the previous one by id or
        // participation, the same change that triggers Clear, so the request starts at row 0 and
        // asks for rows 0 to 40.
        if(_currentData == null || !_currentData.IsStarted() || (previousData != null && previousData.Id == _currentData.Id && previousData.IsParticipating == _currentData.IsParticipating))
            return;

        ContestManager.GetContestLeaderboard(_currentData.Id, _rowCount, _rowCount + kGrowthRate)
            .Subscribe(OnGetItems)
            .AddTo(_disposables);
    }

    void OnEnable()
    {
        // Restarted on every enable; OnDisable stops it again.
        StartCoroutine(UpdateTimer());
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    IEnumerator UpdateTimer()
    {
        // Refreshes the timer text once per second until the panel is destroyed.
        while (!_destroyed)
        {
            UpdateTimerText();
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Not started: the panel and the cover both show the start countdown. Ended: the ended label
    /// replaces the timer. Otherwise the panel shows the end countdown.
    /// </summary>
    private void UpdateTimerText()
    {
        if (_currentData == null)
        {
            _timerText.SetText(String.Empty);
        }
        else if (!_currentData.IsStarted())
        {
            var rest = _currentData.TillStart();
            _timerText.SetText(LocalizationManager.Localize("event_startsTime", LocalizationManager.ToFullReadableString(rest)));
            _coverClockText.SetText(LocalizationManager.Localize("event_startsTime", LocalizationManager.ToFullReadableString(rest)));
        }
        else if (_currentData.IsEnded())
        {
            _endedText.gameObject.SetActive(true);
            _timerText.gameObject.SetActive(false);
        }
        else
        {
            _endedText.gameObject.SetActive(false);
            _timerText.gameObject.SetActive(true);
            var rest = _currentData.TillEnd();
            _timerText.SetText(LocalizationManager.Localize("event_endsTime", LocalizationManager.ToFullReadableString(rest)));
        }
    }

    public void ShowDetails()
    {
        // Does nothing without a contest id, the same case in which the info button is hidden.
        if (_currentData.IsNull() || String.IsNullOrEmpty(_currentData.Id))
            return;

        MenuStack.PushMenu("Popups/ContestDetailsPopup", _currentData, false);
    }

    public void ClaimRewards()
    {
        MenuStack.PushMenu("Popups/ContestClaimRewardsPopup", _currentData, false);
    }

    private void OnDestroy()
    {
        // The two timer subscriptions sit outside _disposables and are released separately.
        if (_startTimerDisposable != null)
        {
            _startTimerDisposable.Dispose();
            _startTimerDisposable = null;
        }

        if (_clockTimerDisposable != null)
        {
            _clockTimerDisposable.Dispose();
            _clockTimerDisposable = null;
        }

        _disposables.Dispose();

        // Lets a still-running UpdateTimer loop exit on its next tick.
        _destroyed = true;
    }

    private void Clear()
    {
        // Nothing to reset when no rows are loaded.
        if (_leaderboardData.Count == 0)
            return;

        _rowCount = 0;
        _canGrow = true;
        _leaderboardData.Clear();
        // Scrolls back to the top (y = 1 in normalized coordinates) before the empty table
        // reloads.
        _leaderboardScrollRect.normalizedPosition = new Vector2(0, 1);
        _tableView.ReloadData();
    }

    private void Grow()
    {
        if (!_canGrow)
            return;

        // Cleared before sending, so the cell requests that follow start no duplicate page
        // requests; OnGetItems sets it back.
        _canGrow = false;

        ContestManager
            .GetContestLeaderboard(_currentData.Id, _rowCount, _rowCount + kGrowthRate)
            .Subscribe(OnGetItems)
            .AddTo(_disposables);
    }

    private void OnGetItems(List<LeaderboardData> items)
    {
        // A null reply leaves _canGrow false, so no further pages are requested until Clear resets
        // it.
        if (items == null)
            return;

        _canGrow = true;
        GetOnlineStatus();
        _leaderboardData.AddRange(items);

        // An empty page leaves the count unchanged and skips the reload; after 40 rows, a reply of
        // 0 items keeps 40.
        if (_rowCount == _leaderboardData.Count)
            return;

        _rowCount = _leaderboardData.Count;
        _tableView.ReloadData();
    }

    private void StartUpdatingOnlineStatusWithInterval()
    {
        // Resolved once; without a front-end game state no polling is set up.
        var frontEndGameState = InstanceProvider.Get<IFrontEndGameState>();
        if (frontEndGameState == null)
        {
            Debug.LogWarning("FrontEndGameState is null");
            return;
        }

        // Every 2.5 s, queries statuses only while this object is active and the front end shows
        // page 4.
        Observable.Interval(TimeSpan.FromSeconds(kTimeIntervalUpdatingOnlineStatus)).AsObservable()
            .Where(canUpdateStatus => gameObject.activeSelf && frontEndGameState.CurrentPage == kLeaderboardIndexPage)
            .Subscribe(_ => GetOnlineStatus())
            .AddTo(_disposables);
    }

    private void GetOnlineStatus()
    {
        OnlineStatusManager.GetPlayersOnlineStatus(_leaderboardData.Select(item => item.UserId).ToList())
            .Subscribe(OnStatusUpdated)
            .AddTo(_disposables);
    }

    /// <summary>
    /// Matches each returned status to a loaded entry by user id and ignores ids not in the list,
    /// then reloads the whole table so visible cells show the new status.
    /// </summary>
    private void OnStatusUpdated(List<OnlineStatusData> data)
    {
        foreach (var statusData in data)
        {
           var leaderboardEntry = _leaderboardData.FirstOrDefault(item => item.UserId == statusData.Id);

            if (leaderboardEntry != null)
                leaderboardEntry.OnlineStatus = statusData.OnlineStatus;
        }

        _tableView.ReloadData();
    }

    private bool ShouldGrow(Int32 rowToLoad)
    {
        // With 60 rows and _canGrow true, rows 41 to 59 trigger a request and row 40 does not.
        return _canGrow && rowToLoad > _rowCount - kGrowthThreshold;
    }

    private GameObject CellPrefab
    {
        get
        {
            if (_cellPrefab.IsNull())
            {
                _cellPrefab = ResourceManager.LoadAsset<GameObject>(_entryPrefab.Path);
            }
            return _cellPrefab;
        }
    }

    private Single RowHeight
    {
        get
        {
            if (!_rowHeight.HasValue)
            {
                // Measured once from the prefab, so every row shares its height.
                _rowHeight = CellPrefab.GetRectTransform().rect.height;
            }
                
            return _rowHeight.Value;
        }
    }

    private string CellReuseIdentifier
    {
        get
        {
            // Read from the prefab's TableViewCell once and cached.
            if(String.IsNullOrEmpty(_cellReuseIdentifier))
                _cellReuseIdentifier = CellPrefab.GetComponent<TableViewCell>().reuseIdentifier;

            return _cellReuseIdentifier;
        }
    }
}
