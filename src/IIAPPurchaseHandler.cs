/*
 * Uses callbacks to fetch product data or purchase one product, and reports any failure as a
 * string.
 */
using System;
using System.Collections.Generic;

public interface IIAPPurchaseHandler {
    void GetProducts(Action<List<IAPProductData>> onSuccess, Action<string> onFailure); 
    void TryPurchaseProduct(string productIdentifier, Action onSuccess, Action<string> onFailure);
}
