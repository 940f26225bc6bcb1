/// <summary>
/// Slot-indexed item storage: Capacity gives the slot count, ItemAt reads a slot, and InsertAt and
/// RemoveAt each return an IItem along with the change.
/// </summary>
public interface IContainer
{
	int Capacity();
	IItem ItemAt(int index);
	IItem InsertAt(IItem item, int index);
	IItem RemoveAt(int index);
}
