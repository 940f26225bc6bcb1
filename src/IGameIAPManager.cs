/*
 * Describes an in-app purchase manager that also receives Unity IAP store callbacks as an
 * IStoreListener and is released through Dispose.
 */
using System;
using GameSparks.Api.Responses;
using UniRx;
using UnityEngine;
using UnityEngine.Purchasing;

public interface IGameIAPManager : IStoreListener, IDisposable {
    IObservable<Unit> WhenReady();
    IObservable<bool> TryPurchase(string unityProductId);
    IObservable<PurchaseEventArgs> ObservePurchase();
}
