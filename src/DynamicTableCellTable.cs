/*
 * A cell that lays out its own row of child cells. Setting Context turns the value into a list,
 * and Reload then grows or shrinks the children to match and hands each child its item.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Zenject;

[RequireComponent(typeof(UnityEngine.UI.HorizontalLayoutGroup))]
public class DynamicTableCellTable : DynamicTableCell
{
  #region Fields
  [SerializeField]
  DynamicTableCell _cellPrefab;

  IList<object> _cachedContext;

  readonly IList<DynamicTableCell> _cells = new List<DynamicTableCell>();

  [Inject]
  IUnityObjectManager UnityObjectManager; 
  #endregion

  #region Properties
  DynamicTableCell CellPrefab
  {
    get { return _cellPrefab; }
  }
  #endregion

  #region Overrides
  public override object Context
  {
    get { return base.Context; }
    set
    {
      base.Context = value;
      var enumerable = value as IEnumerable<object>;
      if(enumerable == null)
      {
        // A value that isn't an IEnumerable<object> becomes a one-item list, so a single object
        // gives one child cell; a null value also gives one child with a null Context.
        _cachedContext = new List<object>() { value };
      }
      else
      {
        _cachedContext = enumerable.ToList();
      }
      Reload();
    }
  } 
  #endregion

  #region Private
  void Reload()
  {
    // Surplus cells are destroyed from the end: 5 cells and 3 items leaves cells 0 to 2, which are
    // then reused.
    while(_cells.Count > _cachedContext.Count)
    {
      var last = _cells.Last();
      _cells.RemoveAt(_cells.Count - 1);
      UnityObjectManager.Destroy(last.gameObject);
    }

    while(_cachedContext.Count > _cells.Count)
    {
      var cell = UnityObjectManager.Instantiate(CellPrefab.gameObject, transform).GetComponent<DynamicTableCell>();
      _cells.Add(cell);
    }

    for(var i = 0; i < _cachedContext.Count; i++)
    {
      _cells[i].Context = _cachedContext[i];
    }
  } 
  #endregion
}
