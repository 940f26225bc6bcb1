/*
 * Container whose inserts go through a per-slot predicate first.
 */
using System;

public class FilteredContainer : Container 
{
	Func<int, IItem, bool> _filter;

	public FilteredContainer(Func<int, IItem, bool> filter, Func<int, IItem> getter, Action<int, IItem> setter, int capacity) 
		: base(getter, setter, capacity){
		_filter = filter;
	}

	public override IItem InsertAt (IItem item, int index)
	{
		// If blocked, just return the item
		if(!_filter(index, item)){
			// A blocked insert leaves the slot untouched and hands the item back, as a failed
			// stack does.
			return item;
		}

		return base.InsertAt (item, index);
	}
}
