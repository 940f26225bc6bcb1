/*
 * Feeds a Tacticsoft TableView from a flat list of objects. Setting Context copies the sequence
 * and reloads the table, which then asks this source for the row count, row heights and cells.
 * Each cell is handed the object at its row, and cells are reused by the prefab's reuse identifier
 * or else instantiated through the injected object manager.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Tacticsoft;
using Zenject;

[RequireComponent(typeof(TableView))]
public class DynamicTable : MonoBehaviour, ITableViewDataSource, IDynamicTable
{

  #region Fields
  [SerializeField]
  DynamicTableCell _cellPrefab;

  [Inject]
  IUnityObjectManager UnityObjectManager;

  List<object> _cachedContext = new List<object>();
  #endregion

  #region Properties
  public IEnumerable<object> Context
  {
    set
    {
      // ToList takes a snapshot, so later changes to the caller's collection don't appear until
      // Context is set again; a null value throws here.
      _cachedContext = value.ToList();
      TableView.ReloadData();
    }
  }

  List<object> CachedContext
  {
    get { return _cachedContext; }
  }

  TableView TableView
  {
    get { return this.RequireComponent<TableView>(); }
  }

  DynamicTableCell CellPrefab
  {
    get { return _cellPrefab; }
  }
  #endregion

  #region Public
  public int GetNumberOfRowsForTableView(TableView tableView)
  {
    return CachedContext.Count;
  }

  public float GetHeightForRowInTableView(TableView tableView, int row)
  {
    // Every row gets the same height, read from the prefab's RectTransform and not from the row's
    // object.
    return (CellPrefab.transform as RectTransform).rect.height;
  }

  public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
  {
    var cell = ((DynamicTableCell)tableView.GetReusableCell(CellPrefab.reuseIdentifier) ??
                UnityObjectManager.Instantiate(CellPrefab).GetComponent<DynamicTableCell>());

    UpdateCell(row, cell);

    return cell;
  }

  public void TableViewCellVisibilityChanged(int row, bool isVisible)
  {
    if (isVisible)
    {
      // A row coming back into view has its cell refreshed with whatever object now sits at that
      // row.
      UpdateCell(row, (DynamicTableCell)TableView.GetCellAtRow(row));
    }
  } 
  #endregion

  #region Private
  void Awake()
  {
    TableView.dataSource = this;
  }

  void UpdateCell(int row, DynamicTableCell cell)
  {
    cell.Context = CachedContext[row];
  } 
  #endregion
}
