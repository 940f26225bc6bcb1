// Stand-in for Tacticsoft's TableView for Unity (Tacticsoft.TableView, TableViewCell, ITableViewDataSource). Nothing
// is laid out or scrolled, so every row counts as visible: ReloadData puts the current cells back in the reuse pool,
// then asks the data source for the row count and, row by row, the height and the cell, which it parents under the
// table and activates. A cell's reuse identifier is its class name.
using System.Collections.Generic;
using UnityEngine;

namespace Tacticsoft
{
    public interface ITableViewDataSource
    {
        int GetNumberOfRowsForTableView(TableView tableView);

        float GetHeightForRowInTableView(TableView tableView, int row);

        TableViewCell GetCellForRowInTableView(TableView tableView, int row);
    }

    public class TableViewCell : MonoBehaviour
    {
        public virtual string reuseIdentifier
        {
            get { return GetType().Name; }
        }
    }

    public class TableView : MonoBehaviour
    {
        readonly List<TableViewCell> _rows = new List<TableViewCell>();
        readonly List<TableViewCell> _reusable = new List<TableViewCell>();

        public ITableViewDataSource dataSource { get; set; }

        public void ReloadData()
        {
            foreach (var cell in _rows)
            {
                cell.gameObject.SetActive(false);
                _reusable.Add(cell);
            }
            _rows.Clear();

            var count = dataSource.GetNumberOfRowsForTableView(this);
            for (var row = 0; row < count; row++)
            {
                dataSource.GetHeightForRowInTableView(this, row);
                var cell = dataSource.GetCellForRowInTableView(this, row);
                cell.transform.SetParent(transform, false);
                cell.gameObject.SetActive(true);
                _rows.Add(cell);
            }
        }

        public TableViewCell GetReusableCell(string reuseIdentifier)
        {
            var index = _reusable.FindIndex(cell => cell.reuseIdentifier == reuseIdentifier);
            if (index < 0)
            {
                return null;
            }
            var reused = _reusable[index];
            _reusable.RemoveAt(index);
            return reused;
        }

        public TableViewCell GetCellAtRow(int row)
        {
            return _rows[row];
        }
    }
}
