/*
 * Shows the current league: its name, description, entry price and countdown. Before the league
 * starts, it covers the panel with a spinning clock. It also shows a paged leaderboard in a table
 * view, with this panel as the table's data source. League values from the league manager rebuild
 * the panel, and leaderboard rows are fetched in pages of kGrowthRate as the table asks for cells
 * near the end of the loaded data. A version counter drops page replies that belong to an earlier
 * rebuild. Online statuses are refreshed after each page and on a fixed interval while the
 * leaderboard page is shown. Subscriptions live in one composite, rebuilt by Initialization and
 * disposed on disable and destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;
using Zenject.Identifier;
using UnityEngine;
using Tacticsoft;
using UniRx;
using TransformMessaging;
using TMPro;


public class LeaguesPanel : MonoBehaviour, ITableViewDataSource, ILeaderboardPanel
{
	[SerializeField]
	private GameObject _cover;
	[SerializeField]
	private TextMeshProUGUI _coverTitle;
	[SerializeField]
	private Image _coverClock;
	[SerializeField]
	private Image _coverClockHand;
	[SerializeField]
	private TextMeshProUGUI _coverClockText;
	[SerializeField]
	private TextMeshProUGUI _nameText;
	[SerializeField]
	private TextMeshProUGUI _timerText;
	[SerializeField]
	private TextMeshProUGUI _descriptionText;
	[SerializeField]
	private TextMeshProUGUI _priceText;
	[SerializeField]
	private Button _showInfoButton;
	[SerializeField]
	private Button _startParticipation;
	[SerializeField]
	private Image _startParticipationImage;
	[SerializeField]
	private ResourceLink _entryPrefab;
	[SerializeField]
	private ScrollRect _leaderboardScrollRect;
	[SerializeField]
	private TableView _tableView;

    [Inject(Id = "FromComponent")]
    private ObservableListener Listener;
	[Inject]
	private IGameSparksManager GameSparksManager;
    [Inject]
    private ILeagueManager LeaguesManager;
    [Inject]
    private IResourceManager ResourceManager;
    [Inject]
    private IUnityObjectManager UnityObjectManager;
	[Inject]
	private IMenuStack MenuStack;
	[Inject]
	private IDecksManagerExchanger DecksManagerExchanger;
	[Inject]
	private ILocalizationManager LocalizationManager;
	[Inject]
	private IFortressDataCache FortressDataCache;
	[Inject]
	private IOnlineStatusManager OnlineStatusManager;
    [Inject]
    private IInstanceProvider InstanceProvider;
    [Inject]
    private ITimerManager TimerManager;

	/// <summary>
	/// Loaded rows in fetch order; the list index is the table row.
	/// </summary>
	private List<LeaderboardData> _leaderboardData = new List<LeaderboardData>();

	private GameObject _cellPrefab;
	private float? _rowHeight;
	private string _cellReuseIdentifier;
	/// <summary>
	/// False while a page request is in flight, so only one fetch runs at a time; Clear and a
	/// non-null reply set it back to true.
	/// </summary>
	private bool _canGrow = true;

    /// <summary>
    /// Hides the cover once the league start time is reached.
    /// </summary>
    private IDisposable _startTimerDisposable;
    /// <summary>
    /// Ticks the spinning cover clock; replaced on each not-started league update.
    /// </summary>
    private IDisposable _clockTimerDisposable;
    /// <summary>
    /// Raised by Clear; a page reply is used only if this value is unchanged since its request.
    /// </summary>
    private int _leaderboardVersion;

	private CompositeDisposable _disposables;

	/// <summary>
	/// Row count reported to the table; it is raised only in OnGetItems, to the loaded data count.
	/// </summary>
	private int _rowCount;
	/// <summary>
	/// On first activation OnEnable runs before Start, so this flag keeps OnEnable from running
	/// Initialization until Start has done so once.
	/// </summary>
	private bool _isAvailableInit;
	private bool _destroyed;

	private const int kGrowthRate = 40;
	/// <summary>
	/// With 40 rows loaded, asking for any row above 20 (40 minus 20) fetches the next page.
	/// </summary>
	private const int kGrowthThreshold = 20;
	private const double kTimeIntervalUpdatingOnlineStatus = 2.5;
	private const int kLeaderboardIndexPage = 4;

	#region ITableViewDataSource

	public int GetNumberOfRowsForTableView(TableView tableView)
	{
		return _rowCount;
	}

	public float GetHeightForRowInTableView(TableView tableView, int row)
	{
		return RowHeight;
	}

	public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
	{
		// When no pooled cell is available, a new one is instantiated from the prefab.
		LeaderboardEntryPanel cell = (LeaderboardEntryPanel)tableView.GetReusableCell(CellReuseIdentifier);
        if (cell.IsNull())
        {
            cell = UnityObjectManager.Instantiate(CellPrefab).GetComponent<LeaderboardEntryPanel>();
        }

        if (row < _leaderboardData.Count)
		{
			cell.LeaderboardData = _leaderboardData[row];
        }

        // Asking for cells near the end of the loaded rows triggers the next page fetch.
        if (ShouldGrow(row))
        {
            Grow();
        }

        return cell;
	}

	#endregion

	public LeaderboardData GetItemDataByUserId(string userId)
	{
		// Returns null when no loaded row has that id.
		return _leaderboardData.FirstOrDefault(item => item.UserId.Equals(userId));
	}

	public void GetOnlineStatus(Action callback)
	{
		OnlineStatusManager
			.GetPlayersOnlineStatus(_leaderboardData.Select(item => item.UserId).ToList())
			.Subscribe(data =>
			{
				OnStatusUpdated(data);
				if (callback != null)
				{
					// The callback runs 0.25 seconds after the statuses have been applied.
					TimerManager.InvokeAfterDelay(0.25f, callback);
				}
			})
			.AddTo(_disposables);
	}

	private void Start()
	{
	    _destroyed = false;

	    Initialization();

		_isAvailableInit = true;
	}

	private void Initialization()
	{
		_disposables = new CompositeDisposable();

		// Initialization also runs on each later enable; OnDisable disposes the previous
		// composite, so handlers are not doubled.
		_showInfoButton.onClick.AsObservable().Subscribe(_ => ShowDetails()).AddTo(_disposables);

		_tableView.dataSource = this;

		// Both the current value and change notifications go to UpdateData, which can run several
		// times in a row.
		LeaguesManager
			.CurrentLeague
			.Subscribe(UpdateData)
			.AddTo(_disposables);

		LeaguesManager
			.ObserveLeagueChanged()
			.Subscribe(UpdateData)
			.AddTo(_disposables);

		_startParticipation.OnClickAsObservable().Subscribe(_ => TryStartParticipation()).AddTo(_disposables);

		// If a league emission has already started a fetch, _canGrow is false and this Grow
		// returns at once.
		if(_leaderboardData.Count == 0)
		{
			Grow();
		}

		StartUpdatingOnlineStatusWithInterval();
	}

	private void TryStartParticipation()
	{
		// Participating players go straight to battle search; others are asked to join first.
		if(LeaguesManager.CurrentLeague.Value.IsParticipating)
		{
			StartBattle();
			return;
		}

		LeaguesManager.StartParticipatingInLeague();
	}

	private void StartBattle()
	{
		if(LeaguesManager.CurrentLeague.Value.IsParticipating)
		{
			// The deck screen sets this type back to default when it times out or either side
			// disconnects.
			DecksManagerExchanger.CurrentManagerType = DecksManagersType.Leagues;

			LeaguesManager.FindBattle();
		}
		else 
		{
			LeaguesManager.StartParticipatingInLeague();
		}
	}

	private void UpdateData(LeaguesData leagueData)
	{
		// No league: shows the not-ready placeholder and hides the action buttons.
		if (leagueData == null)
		{
			_nameText.SetText(LocalizationManager.Localize("hero_header_comingsooncollection"));
			_descriptionText.SetText(string.Empty);
			_timerText.SetText(string.Empty);
			_priceText.SetText(string.Empty);
			_showInfoButton.gameObject.SetActive(false);
			_startParticipation.gameObject.SetActive(false);

			_cover.SetActive(true);

			_coverTitle.SetText(LocalizationManager.Localize("league_not_ready"));
			_coverClock.transform.parent.gameObject.SetActive(false);
			_coverClock.gameObject.SetActive(false);
			_coverClockHand.gameObject.SetActive(false);
			_coverClockText.SetText(LocalizationManager.Localize("league_not_ready_details"));

			return;
		}

		if (!leagueData.IsStarted())
		{
			// Captured by the clock lambda; each 0.1 s tick subtracts 0.05 and wraps to 1 below
			// zero, so the hand goes around about every 2 seconds.
			float remainProportion = 1.0f;

			_cover.SetActive(true);

			_coverTitle.SetText(LocalizationManager.Localize(leagueData.LeagueName));
			_coverClock.transform.parent.gameObject.SetActive(true);
			_coverClock.gameObject.SetActive(true);
			_coverClock.fillAmount = remainProportion;
			_coverClockHand.gameObject.SetActive(true);
			var rect = _coverClockHand.GetRectTransform();

			_coverClockText.SetText(LocalizationManager.Localize(
				"event_startsTime",
				LocalizationManager.ToFullReadableString(leagueData.TillStart())));

			// Earlier timers are disposed so repeated emissions for a not-started league leave
			// only one of each running.
			if(_startTimerDisposable != null)
			{
				_startTimerDisposable.Dispose();
			}

			_startTimerDisposable = TimerManager.ObserveAfter(leagueData.TillStart()).Subscribe(_ =>
			{
				_cover.SetActive(false);
			});

			if (_clockTimerDisposable != null)
			{
				_clockTimerDisposable.Dispose();
			}

			// A zero initial delay draws the first frame at once.
			_clockTimerDisposable = Observable.Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(0.1f)).Subscribe(_ =>
			{
				remainProportion -= 0.05f;

				if (remainProportion < 0f)
				{
					remainProportion = 1f;
				}

				// Rotation!
				rect.localEulerAngles = new Vector3
				{
					x = rect.localEulerAngles.x,
					y = rect.localEulerAngles.y,
					z = remainProportion * 360.0f
				};
				_coverClock.fillAmount = remainProportion;
			});

			return;
		}

		_showInfoButton.gameObject.SetActive(true);
		_startParticipation.gameObject.SetActive(true);
		_cover.SetActive(false);

		// Clear raises the version, discarding any pending page from an earlier league, and Grow
		// requests the first page.
		Clear();
		Grow();

		AssignText(_nameText, leagueData.LeagueName);
		AssignText(_descriptionText, leagueData.LeagueDescription);
		UpdatePriceText(leagueData);
	}

	private void UpdatePriceText(LeaguesData leagueData)
	{
		// Participation is read from the manager's current league, not from the passed argument.
		if (LeaguesManager.CurrentLeague.Value.IsParticipating)
		{
			AssignText(_priceText, "battlebutton_battle_capital");
		}
		else
		{
			// The price follows a TextMeshPro sprite tag, so the gem icon is drawn inline before
			// the number.
			_priceText.text = LocalizationManager.Localize("event_join") + " <sprite name=Gem>" + leagueData.ParticipationPrice;
		}
	}

	private void OnEnable()
	{
	    // Started on each enable; StopAllCoroutines in OnDisable ends it.
	    StartCoroutine(UpdateTimer());

		if(_isAvailableInit)
		{
			Initialization();
		}
	}

	private void OnDisable()
	{
		Clear();

        StopAllCoroutines();
        _disposables.Dispose();
    }

	private IEnumerator UpdateCanvas()
	{
		// Waiting for the end of the frame lets the table reload settle before the canvas is
		// forced to update.
		yield return new WaitForEndOfFrame();

		Canvas.ForceUpdateCanvases();

		// Keeps the scroll position within 0 to 1 after the content size changes.
		_leaderboardScrollRect.verticalNormalizedPosition = Mathf.Clamp(_leaderboardScrollRect.verticalNormalizedPosition, 0f, 1f);
	}

    private IEnumerator UpdateTimer()
    {
        while (!_destroyed)
        {
            UpdateTimerText();
            yield return new WaitForSeconds(1.0f);
        }
    }

    private void UpdateCanvasUI()
	{
		StartCoroutine(UpdateCanvas());
    }

    private void UpdateTimerText()
    {
		// Each tick first greys out and disables the button; only the running-league path at the
		// end enables it again.
		_startParticipation.interactable = false;
		_startParticipationImage.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);

		// No league has been emitted yet, so the texts are left as they are.
		if (!LeaguesManager.CurrentLeague.HasValue)
		{
			return;
		}

		if(LeaguesManager.CurrentLeague.Value == null)
		{
			_timerText.SetText(string.Empty);
			return;
		}

		if (!LeaguesManager.CurrentLeague.Value.IsStarted())
		{
			TimeSpan timeSpan = LeaguesManager.CurrentLeague.Value.TillStart();

			_timerText.SetText(LocalizationManager.Localize(
				"event_startsTime",
				LocalizationManager.ToFullReadableString(timeSpan)));

			_coverClockText.SetText(LocalizationManager.Localize(
				"event_startsTime",
				LocalizationManager.ToFullReadableString(timeSpan)));

			return;
		}

		if (LeaguesManager.CurrentLeague.Value.IsEnded())
		{
			AssignText(_timerText, "event_ended");
			return;
		}

		TimeSpan timeSpanEnd = LeaguesManager.CurrentLeague.Value.TillEnd();

		_timerText.SetText(LocalizationManager.Localize(
			"event_endsTime",
			LocalizationManager.ToFullReadableString(timeSpanEnd)));


		_startParticipation.interactable = true;
		_startParticipationImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	}

	public void ShowDetails()
	{
		if (!LeaguesManager.CurrentLeague.HasValue)
		{
			return;
		}

		LeaguesManager
			.GetDetails()
			.Subscribe(OnDetailsLoaded)
			.AddTo(_disposables);

		// Stays disabled until the details arrive, when OnDetailsLoaded re-enables it; the popup
		// is pushed at once with the current league.
		_showInfoButton.interactable = false;

		MenuStack.PushMenu("Popups/ContestDetailsPopup", LeaguesManager.CurrentLeague.Value);
	}

	private void OnDetailsLoaded(List<ContestRewardDescription> data)
	{
		_showInfoButton.interactable = true;
	}

	private void Clear()
	{
		_leaderboardVersion++;

		_canGrow = true;

		_rowCount = 0;
		_leaderboardData.Clear();
		// A y value of 1 scrolls to the top.
		_leaderboardScrollRect.normalizedPosition = new Vector2(0, 1);
		_tableView.ReloadData();
	}

	private void OnDestroy()
	{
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
		_destroyed = true;
	}

	private void Grow()
	{
		if(!_canGrow)
		{
			return;
		}

		_canGrow = false;

		// The captured version is checked against the field when the reply arrives; e.g. the
		// request is made at version 3, Clear moves it to 4, and the reply is filtered out.
		var leaderboardVersion = _leaderboardVersion;
		// Requests the next range starting at the current row count: 0 and 40 first, then 40 and
		// 80.
		LeaguesManager
			.GetLeaderboard(_rowCount, _rowCount + kGrowthRate)
			.Where(_ => leaderboardVersion == _leaderboardVersion)
			.Subscribe(OnGetItems)
			.AddTo(_disposables);
	}

	private void OnGetItems(List<LeaderboardData> items)
	{
		// A null reply leaves _canGrow false, so no further page is requested until Clear runs.
		if (items == null)
		{
			return;
		}

		_canGrow = true;
		GetOnlineStatus();
		_leaderboardData.AddRange(items);

		// An empty page leaves the count unchanged and skips the reload.
		if (_rowCount == _leaderboardData.Count)
		{
			return;
		}

		_rowCount = _leaderboardData.Count;

		_tableView.ReloadData();
		UpdateCanvasUI();
	}

	private bool ShouldGrow(int rowToLoad)
	{
		return _canGrow && rowToLoad > _rowCount - kGrowthThreshold;
	}

	private void StartUpdatingOnlineStatusWithInterval()
	{
		// Without a front-end game state, no periodic status refresh is started.
		IFrontEndGameState frontEndGameState = InstanceProvider.Get<IFrontEndGameState>();
		if (frontEndGameState == null)
		{
			Debug.LogWarning("FrontEndGameState is null");
			return;
		}

		Observable
			.Interval(TimeSpan.FromSeconds(kTimeIntervalUpdatingOnlineStatus))
			.Where(canUpdateStatus => gameObject.activeSelf && frontEndGameState.CurrentPage == kLeaderboardIndexPage)
			.Subscribe(_ =>
			{
				GetOnlineStatus();
			})
			.AddTo(_disposables);
	}

	private void GetOnlineStatus()
	{
		OnlineStatusManager
			.GetPlayersOnlineStatus(_leaderboardData.Select(item => item.UserId).ToList())
			.Subscribe(OnStatusUpdated)
			.AddTo(_disposables);
	}

	private void OnStatusUpdated(List<OnlineStatusData> data)
	{
		foreach (var statusData in data)
		{
			// Statuses for ids that are not among the loaded rows are ignored.
			LeaderboardData existingLeaderboardData = _leaderboardData.FirstOrDefault(item => item.UserId == statusData.Id);
			if (existingLeaderboardData != null)
			{
				existingLeaderboardData.OnlineStatus = statusData.OnlineStatus;
			}
		}

		// Reloads so visible cells pick up the new statuses.
		_tableView.ReloadData();
	}

	#region Private Methods

	private GameObject CellPrefab
	{
		get
		{
			if (_cellPrefab.IsNull())
			{
				// Loaded once on first use and then reused for all cells.
				_cellPrefab = ResourceManager.LoadAsset<GameObject>(_entryPrefab.Path);
			}

			return _cellPrefab;
		}
	}

	private float RowHeight
	{
		get
		{
			if (!_rowHeight.HasValue)
			{
				// Every row uses the prefab's height, read once.
				_rowHeight = CellPrefab.GetRectTransform().rect.height;
			}

			return _rowHeight.Value;
		}
	}

	private string CellReuseIdentifier
	{
		get
		{
			if (string.IsNullOrEmpty(_cellReuseIdentifier))
			{
				_cellReuseIdentifier = CellPrefab.GetComponent<TableViewCell>().reuseIdentifier;
			}

			return _cellReuseIdentifier;
		}
	}

	private void AssignText(TextMeshProUGUI text, string locKey)
	{
		if (text.IsNull())
		{
			return;
		}

		// An empty key hides the label, and this method never shows it again.
		if (string.IsNullOrEmpty(locKey))
		{
			text.gameObject.SetActive(false);
			return;
		}

		text.text = Localize(locKey);
	}

	#endregion

	private string Localize(string locKey)
	{
		return LocalizationManager.Localize(locKey);
	}
}
