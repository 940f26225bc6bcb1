/*
 * Objects expose Rect bounds. The generic form's self-referencing constraint gives BoundsChanged
 * the concrete type as its argument.
 */
using System;
using UnityEngine;

public interface IQuadObject
{
    Rect Bounds { get; }
}

public interface IQuadObject<T> : IQuadObject where T : class, IQuadObject<T>
{
    event Action<T> BoundsChanged;
}
