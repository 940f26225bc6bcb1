/*
 * Declares two pooling hooks, one before renting and one before returning.
 */
using UnityEngine;

public interface IPoolable
{
    void BeforeRent();
    void BeforeReturn();
}
