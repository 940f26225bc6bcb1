/*
 * Wraps slot storage supplied by a getter/setter pair of delegates as an item container with a
 * fixed capacity. Inserting into an occupied slot first tries to stack onto the occupant. Removal
 * either clears a slot or splits part of a stack off.
 */
using System;

public class Container : IContainer
{
	/// <summary>
	/// All slot reads and writes go through these delegates, so the container holds no items
	/// itself.
	/// </summary>
	Action<int, IItem> _setter;
	Func<int, IItem> _getter;

	int _capacity;

	public Container(Func<int, IItem> getter, Action<int, IItem> setter, int capacity){
		_getter = getter;
		_setter = setter;
		_capacity = capacity;
	}

	IItem this[int index]
	{
		get{ return _getter (index); }
		set{ _setter (index, value); }
	}

	public IItem ItemAt (int index)
	{
		return this [index];
	}

	public virtual IItem InsertAt (IItem item, int index)
	{
		// Outcome of inserting: null when the new item fully merged or the slot was empty; the
		// same item when only part merged; otherwise the replaced occupant.
		var itemAt = ItemAt (index);

		if (itemAt != null)
		{
			var stackResult = itemAt.Stack( item );
			if (stackResult == StackResult.All)
			{
				return null;
			}
			else if (stackResult == StackResult.Some)
			{
				// After a partial stack, the returned item is whatever Stack left in it.
				return item;
			}
		}

		// Reached on an empty slot or when stacking gave any result other than All or Some; the
		// previous occupant is swapped out.
		this [index] = item;

		return itemAt;
	}

	public IItem RemoveAt (int index)
	{
		var ret = ItemAt (index);
		this [index] = null;
		return ret;
	}

	public IItem RemoveAt(int index, int count)
	{
		var item = ItemAt (index);

		// A count at or above the stack size clears the whole slot. A smaller count leaves the
		// slot in place and returns the portion Split gives back.
		if (count >= item.StackCount)
		{
			return RemoveAt (index);
		}
		else
		{
			return item.Split (count);
		}
	}

	public int Capacity ()
	{
		return _capacity;
	}
}
