/*
 * Feeds a TableView with info inbox messages, loading them in pages as the user scrolls. Each
 * requested cell within kGrowthThreshold rows of the end triggers Grow, which asks the inbox
 * manager for the next kGrowthRate messages; OnGetItems appends them, updates the row count and
 * reloads the table. _canGrow allows one request at a time. Loading starts on enable once
 * GameSparksManager is ready, and deleted messages are dropped from the list as the inbox manager
 * reports them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Tacticsoft;

public class InfoInboxPanel : MonoBehaviour, ITableViewDataSource
{
	[SerializeField] ResourceLink _entryPrefab;
	[SerializeField] ScrollRect _scrollRect;
	[SerializeField] TableView _tableView;

	GameObject _cellPrefab;

	float? _rowHeight;
	string _cellReuseIdentifier;

	[Inject(Id = "FromComponent")]
	TransformMessaging.ObservableListener Listener;

	[Inject] IGameSparksManager GameSparksManager;
	[Inject] IInboxManager InboxManager;
	[Inject] IResourceManager ResourceManager;
	[Inject] IUnityObjectManager UnityObjectManager;
	[Inject] IMenuStack MenuStack;

	const int kGrowthRate = 40;
	const int kGrowthThreshold = 20;

	private int _rowCount;
	private ContestData _currentData;

	readonly UniRx.CompositeDisposable _disposables = new UniRx.CompositeDisposable ();
	readonly List<InfoMessage> _messages = new List<InfoMessage> ();

	/// <summary>
	/// Loaded lazily from the resource link path; RowHeight and CellReuseIdentifier are read from
	/// this prefab and cached.
	/// </summary>
	GameObject CellPrefab {
		get {
			if (_cellPrefab.IsNull()) {
				_cellPrefab = ResourceManager.LoadAsset<GameObject> (_entryPrefab.Path);
			}
			return _cellPrefab;
		}
	}

	float RowHeight {
		get {
			if (!_rowHeight.HasValue) {
				_rowHeight = CellPrefab.GetRectTransform ().rect.height;
			}
			return _rowHeight.Value;
		}
	}

	string CellReuseIdentifier {
		get {
			if (string.IsNullOrEmpty (_cellReuseIdentifier)) {
				_cellReuseIdentifier = CellPrefab.GetComponent<TableViewCell> ().reuseIdentifier;
			}
			return _cellReuseIdentifier;
		}
	}

	bool _canGrow = true;

	[Inject]
	void OnInject() 
	{
		_tableView.dataSource = this;
	}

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
		InfoMessageEntry entry = (InfoMessageEntry)tableView.GetReusableCell (CellReuseIdentifier);
		if (entry.IsNull ()) {
			entry = UnityObjectManager.Instantiate (CellPrefab).GetComponent<InfoMessageEntry> ();
		}


		// Rows at or past the message count keep whatever message the reused cell already had.
		if (row < _messages.Count) {
			entry.Message = _messages [row];
		}

		if (ShouldGrow (row)) {
			Grow ();
		}

		return entry;
	}
		
	void Grow() {
		if (!_canGrow) {
			return;
		}
		_canGrow = false;
		// Requests the range from _rowCount to _rowCount + 40, e.g. 40 to 80 after the first page.
		InboxManager.GetInfoMessages (_rowCount, _rowCount + kGrowthRate)
			.Subscribe (OnGetItems)
			.AddTo (_disposables);
	}

	void OnGetItems(List<InfoMessage> items)
	{
		// A null result leaves _canGrow false, so no further pages are requested.
		if (items == null) {
			return;
		}

		_canGrow = true;
		_messages.AddRange (items);

		// An empty page keeps the row count and skips the reload, but growing stays allowed.
		if (_rowCount == _messages.Count) {
			return;
		}

		_rowCount = _messages.Count;
		_tableView.ReloadData ();
	}

	bool ShouldGrow(int rowToLoad) {
		// With 40 rows and a threshold of 20, rows 21 and up trigger growth.
		return _canGrow && rowToLoad > _rowCount - kGrowthThreshold;
	}
		
	public void OnMessageDeleted(string id)
	{
		InfoMessage msg = _messages.FirstOrDefault (m => m.Id.Equals (id));
		if (msg == null) {
			return;
		}

		_messages.Remove (msg);
		// The row count is lowered to match the list before the table is rebuilt.
		_rowCount--;
		_tableView.ReloadData ();
	}

	void OnEnable() {
		GameSparksManager.WhenReady ()
			.Subscribe(_ => Grow())
			.AddTo(_disposables);
		InboxManager.ObserveMessageDeleted ()
			.Subscribe (OnMessageDeleted)
			.AddTo (_disposables);
	}

	void OnDestroy()
	{
		_disposables.Dispose ();
	}

	void OnDisable() {
	}
}
