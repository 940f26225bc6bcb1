/*
 * Implements IIAPPurchaseHandler with empty bodies, so neither success nor failure callbacks are
 * ever invoked.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class IAPHandler_Google : IIAPPurchaseHandler
{
    #region IIAPPurchaseHandler implementation

    public void GetProducts(Action<List<IAPProductData>> onSuccess, Action<string> onFailure)
    {
    }

    public void TryPurchaseProduct(string productIdentifier, Action onSuccess, Action<string> onFailure)
    {
    }

    #endregion
}
