/*
 * Takes a Context sequence of objects through a setter only, so it cannot be read back through
 * this interface.
 */
using System.Collections.Generic;
using ModestTree;
using UniRx;
using Zenject;

public interface IDynamicTable
{
	IEnumerable<object> Context { set; }
}
