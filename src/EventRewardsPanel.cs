/*
 * Supplies rows to a TableView of reward messages that are fetched from the inbox in pages. The
 * first page is requested once GameSparks is ready, and later pages are requested as cells near
 * the end of the loaded rows are drawn. The _canGrow flag keeps at most one page request
 * outstanding. A deleted inbox message is removed from the list and the table reloads.
 */
using UnityEngine;
using Zenject;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UniRx;
using Tacticsoft;

public class EventRewardsPanel : MonoBehaviour, ITableViewDataSource
{
    [SerializeField] private ResourceLink _entryPrefab;
    [SerializeField] private ScrollRect _scrollRect;
    [SerializeField] private TableView _tableView;

    private GameObject _cellPrefab;
    /// <summary>
    /// Nullable so the row height is read once from the cell prefab and then cached.
    /// </summary>
    private float? _rowHeight;
    private string _cellReuseIdentifier;

    /// <summary>
    /// Page size passed to the inbox request; the threshold decides how close to the end a drawn
    /// row must be to request more.
    /// </summary>
    private const int kGrowthRate = 40;
    private const int kGrowthThreshold = 20;
    private int _rowCount;
    private ContestData _currentData;

    [Inject(Id = "FromComponent")] private TransformMessaging.ObservableListener Listener;
    [Inject] private IGameSparksManager GameSparksManager;
    [Inject] private IInboxManager InboxManager;
    [Inject] private IResourceManager ResourceManager;
    [Inject] private IUnityObjectManager UnityObjectManager;
    [Inject] private IMenuStack MenuStack;

    private readonly CompositeDisposable _disposables = new CompositeDisposable();
    private readonly List<RewardMessage> _messages = new List<RewardMessage>();
    private bool _canGrow = true;

    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        return _rowCount;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        return this.RowHeight;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // Reuses a pooled cell and instantiates from the prefab only when none is free.
        EventMessageEntry view = (EventMessageEntry)tableView.GetReusableCell(this.CellReuseIdentifier);
        if (ObjectExtension.IsNull(view))
        {
            view = this.UnityObjectManager.Instantiate(this.CellPrefab).GetComponent<EventMessageEntry>();
        }
        // Rows at or beyond the loaded count keep whatever message the reused cell already held.
        if (row < _messages.Count)
        {
            view.Message = _messages[row];
        }
        // With 40 rows loaded, drawing any row above 20 requests the next page.
        if (ShouldGrow(row))
        {
            this.Grow();
        }
        return view;
    }

    /// <summary>
    /// Clears _canGrow before requesting so cells drawn meanwhile do not send duplicate requests;
    /// the range passed starts at the current row count.
    /// </summary>
    private void Grow()
    {
        if (!this._canGrow)
        {
            return;
        }
        this._canGrow = false;
        this.InboxManager.GetRewardMessages(_rowCount, _rowCount + kGrowthRate).Subscribe(this.OnGetItems).AddTo(_disposables);            
    }

    /// <summary>
    /// A non-null result re-enables growth and appends; a page that adds nothing leaves the count
    /// unchanged and skips the reload.
    /// </summary>
    private void OnGetItems(List<RewardMessage> items)
    {
        if (items == null)
        {
            return;
        }
        this._canGrow = true;
        this._messages.AddRange(items);
        if (_rowCount == _messages.Count)
        {
            return;
        }
        _rowCount = _messages.Count;
        _tableView.ReloadData();
    }

    private bool ShouldGrow(int rowToLoad)
    {
        return this._canGrow && rowToLoad > _rowCount - kGrowthThreshold;
    }

    private GameObject CellPrefab
    {
        get
        {
            // Loaded on first use from the entry link, and shared by cell creation, row height and
            // reuse identifier.
            if (ObjectExtension.IsNull(_cellPrefab))
            {
                this._cellPrefab = ResourceManager.LoadAsset<GameObject>(this._entryPrefab.Path);
            }
            return this._cellPrefab;
        }
    }

    private float RowHeight
    {
        get
        {
            if (!this._rowHeight.HasValue)
            {
                this._rowHeight = GameObjectExtensionMethods.GetRectTransform(this.CellPrefab).rect.height;
            }
            return this._rowHeight.Value;
        }
    }

    private string CellReuseIdentifier
    {
        get
        {
            if (string.IsNullOrEmpty(this._cellReuseIdentifier))
            {
                this._cellReuseIdentifier = this.CellPrefab.GetComponent<TableViewCell>().reuseIdentifier;
            }
            return this._cellReuseIdentifier;
        }
    }

    [Inject]
    private void OnInject()
    {
        // Set before any page arrives, so the table asks this panel for its counts and cells.
        this._tableView.dataSource = this;
        this.GameSparksManager.WhenReady().Subscribe(_ => this.Grow()).AddTo(_disposables);
        InboxManager.ObserveMessageDeleted().Subscribe(OnMessageDeleted).AddTo(_disposables);
    }

    /// <summary>
    /// Only already loaded messages are matched; the first one with the id is removed and the row
    /// count drops by one.
    /// </summary>
    public void OnMessageDeleted(string id)
    {
        var message = _messages.FirstOrDefault(m => m.Id.Equals(id));
        if (message == null)
        {
            return;
        }
        _messages.Remove(message);
        --_rowCount;
        _tableView.ReloadData();
    }

    private void OnDestroy()
    {
        _disposables.Dispose();
    }

    private void OnDisable()
    {
    }
}
