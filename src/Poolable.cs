/*
 * Exposes a pooled object's before-rent and before-return hooks as UnityEvents set in the
 * inspector. BeforeRent and BeforeReturn invoke those events, and UniRx observables over the same
 * events let code react to them.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UniRx;

public class Poolable : MonoBehaviour, IPoolable
{
    [SerializeField]
    private BeforeRentEvent _onBeforeRent;

    [SerializeField]
    private BeforeReturnEvent _onBeforeReturn;

    public UniRx.IObservable<UniRx.Unit> ObserveBeforeRent()
    {
        return _onBeforeRent.AsObservable();
    }

    public UniRx.IObservable<UniRx.Unit> ObserveBeforeReturn()
    {
        return _onBeforeReturn.AsObservable();
    }

    public void BeforeRent()
    {
        _onBeforeRent.Invoke();
    }

    public void BeforeReturn()
    {
        _onBeforeReturn.Invoke();
    }

    [Serializable]
    public class BeforeRentEvent : UnityEvent { }
    [Serializable]
    public class BeforeReturnEvent : UnityEvent { }
}
