/*
 * Generic tree with insert, remove, and a Rect query that returns a list.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IQuadTree<T>
{
    void Insert(T quadObject);

    List<T> Query(Rect bounds);

    void Remove(T quadObject);
}
