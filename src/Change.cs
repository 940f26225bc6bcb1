/*
 * Pairs a previous and a current value of one type.
 */
using UnityEngine;

public class Change<T> 
{
	public Change() {}
	public Change( T a, T b )
	{
		Previous = a;
		Current = b;
	}

	public T Previous { get; set; }
	public T Current { get; set; }
}
