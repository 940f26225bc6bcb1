/*
 * Joins several containers into one flat index space, laid out in the order they were given. Each
 * call walks the containers, subtracting capacities until the index falls inside one.
 */
using System.Linq;
using System.Collections.Generic;

public class ContainerCollection : IContainer {
	readonly IContainer[] _containers;

	public ContainerCollection(IEnumerable<IContainer> containers)
	{
		_containers = containers.ToArray ();
	}

	public IItem ItemAt(int index)
	{
		// With capacities 4 and 6, index 5 skips the first (5≥4, i becomes 1) and reads slot 1 of
		// the second; index 10 throws.
		var i = index;
		foreach (var container in _containers)
		{
			var cap = container.Capacity ();
			if (i < cap)
			{
				return container.ItemAt (i);
			}
			i -= cap;
		}
		throw new System.IndexOutOfRangeException ();
	}

	public IItem InsertAt(IItem item, int index)
	{
		var i = index;
		foreach (var container in _containers)
		{
			var cap = container.Capacity ();
			if (i < cap)
			{
				return container.InsertAt (item, i);
			}
			i -= cap;
		}
		throw new System.IndexOutOfRangeException ();
	}

	public IItem RemoveAt(int index)
	{
		var ret = ItemAt (index);
		// Clears the slot by inserting null through the owning container.
		InsertAt (null, index);
		return ret;
	}

	public int Capacity()
	{
		return _containers.Sum (c => c.Capacity ());
	}
}
