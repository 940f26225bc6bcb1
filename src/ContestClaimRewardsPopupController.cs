/*
 * Popup listing a contest's rewards in a recycled table view and claiming them through the inbox
 * manager. Initialize plays the scale-up intro, sets this object as the table's data source,
 * resets the row count to zero, and then grows it to the number of reward descriptions. The table
 * then asks this class for row counts, heights and cells. The claim button requests the reward for
 * the contest id and closes the popup with a shrink once that request emits.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using UniRx;

using Tacticsoft;
using Zenject;

public class ContestClaimRewardsPopupController : MonoBehaviour, IMenuControllerParameters, IMenuControllerInitialize,
  ITableViewDataSource
{
  #region [Fields]
  [SerializeField]
  ResourceLink _entryPrefab;

  [SerializeField]
  ScrollRect _scrollRect;

  [SerializeField]
  TableView _tableView;

  [SerializeField]
  RectTransform _contents;

  [HeaderAttribute("Buttons")]
  [SerializeField]
  Button _claimButton;

  GameObject _cellPrefab;

  /// <summary>
  /// Read lazily from the cell prefab; null until RowHeight is first read.
  /// </summary>
  float? _rowHeight;
  string _cellReuseIdentifier;

  int _rowCount;

  /// <summary>
  /// Cleared by the first successful Grow after Clear, so the row count grows at most once until
  /// Clear runs again.
  /// </summary>
  bool _canGrow;
  #endregion

  [Inject]
  IResourceManager ResourceManager;

  [Inject]
  IUnityObjectManager UnityObjectManager;

  [Inject]
  IMenuStack MenuStack;

  [Inject]
  ILocalizationManager LocalizationManager;

  [Inject]
  IInboxManager InboxManager;

  #region [Internal]
  CompositeDisposable _disposables = new CompositeDisposable();
  #endregion
  #region [ITableViewDataSource]
    public int GetNumberOfRowsForTableView(TableView tableView)
    {
      return _rowCount;
    }

  public float GetHeightForRowInTableView(Tacticsoft.TableView tableView, int row)
  {
    return this.RowHeight;
  }

  public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
  {
    // Reuses a pooled cell when the table has one; otherwise a new one is instantiated from the
    // prefab.
    var cell = (ContestRewardEntry)tableView.GetReusableCell(CellReuseIdentifier);
    if (cell.IsNull())
    {
        cell = UnityObjectManager.Instantiate(CellPrefab).GetComponent<ContestRewardEntry>();
    }

    // A row index beyond the list leaves the cell's data unchanged.
    if (row < Params.RewardsDescriptions.Count)
    {
      cell.ContestRewardData = Params.RewardsDescriptions[row];
    }

    // Once Initialize has grown the table, _canGrow is false, so this branch no longer runs.
    if (ShouldGrow(row))
    {
      Grow(row);
    }

    return cell;
  }
  #endregion
  #region [Menu]
  public object MenuParams { get; set; }

  ContestData Params
  {
    get { return MenuParams as ContestData; }
  }
  public void Initialize()
  {
    _claimButton.OnClickAsObservable().Subscribe(_ => { ClaimRewards(); }).AddTo(_disposables);

		if (_contents.IsAlive())
		{
			_contents.SetLocalScale(0.9f);

			Easing.ObservableEase(Easing.Function.BackEaseOut, 0.2f, 0.9f, 1f).Subscribe(f =>
			{
				if (_contents.IsAlive())
				{
					_contents.SetLocalScale(f);
				}
			}).AddTo(_disposables);
		}

    _tableView.dataSource = this;

    Clear();

    // Without ContestData (MenuParams missing or of another type), the table stays at zero rows.
    if (Params == null)
      return;

    Grow(Params.RewardsDescriptions.Count);
  }
  #endregion

  #region [Popup]

  public void Close()
  {
    if (_contents.IsAlive())
    {
      Easing.ObservableEase(Easing.Function.BackEaseIn, 0.2f, 1f, 0.9f).Subscribe(f =>
      {
        if (_contents.IsAlive())
        {
          _contents.SetLocalScale(f);
        }

        if (f <= 0.9f)
        {
          MenuStack.PopMenu();
        }
      }).AddTo(_disposables);
    }
    else
    {
      MenuStack.PopMenu();
    }
  }
  #endregion
  #region [Methods]

  void ClaimRewards()
  {
    // The popup closes when the reward request emits a value.
    InboxManager.ObtainReward(Params.Id).Subscribe(_ => { Close(); }).AddTo(_disposables);
  }
  #endregion
  #region [Injection]
  void OnDestroy()
  {
    _disposables.Dispose();
  }
  #endregion
  #region [Rank Functions]
  void Clear()
  {
    _rowCount = 0;
    _canGrow = true;
    // Scrolls back to the top (normalized y of 1) before reloading.
    _scrollRect.normalizedPosition = new Vector2(0, 1);
    _tableView.ReloadData();
  }

  void Grow(int growth)
  {
    // Rejects growth past the description count: with 5 descriptions and 0 rows, Grow(5) sets 5
    // rows, while Grow(6) does nothing.
    if (Params == null || Params == null || (_rowCount + growth) > Params.RewardsDescriptions.Count || !_canGrow)
      return;

    _canGrow = false;
    _rowCount += growth;
    _tableView.ReloadData();
  }
  #endregion
  #region [Helpers]
  GameObject CellPrefab
  {
    get
    {
      if (_cellPrefab.IsNull())
        _cellPrefab = ResourceManager.LoadAsset<GameObject>(_entryPrefab.Path);


      return _cellPrefab;
    }
  }

  float RowHeight
  {
    get
    {
      if (_rowHeight == null)
        _rowHeight = CellPrefab.GetRectTransform().rect.height;

      return (float)_rowHeight;
    }
  }

  string CellReuseIdentifier
  {
    get
    {
      if (string.IsNullOrEmpty(_cellReuseIdentifier))
        _cellReuseIdentifier = CellPrefab.GetComponent<TableViewCell>().reuseIdentifier;

      return _cellReuseIdentifier;
    }
  }

  bool ShouldGrow(int rowToLoad)
  {
    // True only while growth is still allowed and the row index plus the current count stays below
    // the description count.
    return _canGrow && (_rowCount + rowToLoad) < Params.RewardsDescriptions.Count;
  }
  #endregion
}
