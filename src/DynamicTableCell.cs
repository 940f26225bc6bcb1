/*
 * A table cell holding one object, which subclasses handle by overriding Context.
 */
using Tacticsoft;
using UnityEngine;

public class DynamicTableCell : TableViewCell
{
  public virtual object Context { get; set; }
}
