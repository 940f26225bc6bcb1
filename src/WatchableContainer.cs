/*
 * Decorator that forwards to another container and reports changed slot indices after each insert
 * or removal.
 */
using System;

public class WatchableContainer : IContainer
{
	IContainer _container;

	public WatchableContainer(IContainer container){
		_container = container;
	}

	#region IContainer implementation
	public event Action<int> OnSlotChanged;

	public IItem ItemAt (int index)
	{
		return _container.ItemAt (index);
	}

	public virtual IItem InsertAt (IItem item, int index)
	{
		var ret = _container.InsertAt( item, index );
		// Raised even when the insert was refused and changed nothing.
		SlotChanged (index);
		return ret;
	}

	public IItem RemoveAt (int index)
	{
		var ret = _container.RemoveAt( index );
		SlotChanged (index);
		return ret;
	}

	public int Capacity ()
	{
		return _container.Capacity ();
	}
	#endregion

	/// <summary>
	/// Indices are those of this container, passed straight through.
	/// </summary>
	void SlotChanged(int index)
	{
		if (OnSlotChanged != null)
		{
			OnSlotChanged (index);
		}
	}
}
