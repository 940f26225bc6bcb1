/*
 * Loads store item definitions from the Resources JSON asset "Design/IAP" and matches them against
 * products returned by an IIAPPurchaseHandler. The retrieval coroutine waits for the handler's
 * callback and keeps visible items whose Google id equals a returned product id. It then sorts
 * them by _SortOrder and hands them to onSuccess. Purchases go through the same handler, keyed by
 * that Google id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class IAPStoreItemData
{
    /// <summary>
    /// Public fields are filled from the JSON by matching names.
    /// </summary>
    public string _Name;
    public string _EditorPrice;
    public bool _Visible;
    public float _SortOrder;
    public Dictionary<CurrencyId, int> _Currency;
    public string _ImagePath;
    public string _NameKey;
    public string _DescriptionKey;
    public bool _ShowBanner;
    public string _BannerKey;
    public string _AppleId;
    public string _GoogleId;
    public string _AmazonId;

    #region Public Access

    public Currency Currency
    {
        get
        { 
            // Builds a new Currency from the dictionary on every read.
            return new Currency(_Currency);
        }
    }

    public string ProductIdentifier
    {
        get
        { 
            // Always the Google id; the Apple and Amazon ids are not used for lookup.
            return _GoogleId;
        }
    }

    #endregion
}

public class IAPProductData
{
    // constructors
    public IAPProductData(string productId, string priceString)
    {
        ProductId = productId;
        PriceString = priceString;
    }

    // properties
    public string ProductId { get; private set; }
    public string PriceString { get; private set; }
}

public class IAPStoreManager : MonoBehaviour, IIAPStoreManager
{
    #region Fields

    /// <summary>
    /// Keyed by the JSON object's property names; null until Awake runs.
    /// </summary>
    Dictionary<string, IAPStoreItemData> _StoreItems;
    IIAPPurchaseHandler _PurchaseHandler = new IAPHandler_Google();
	
    #endregion

    #region Public Access

    public Dictionary<string, IAPStoreItemData> StoreItems
    {
        get
        { 
            return _StoreItems;
        }
    }

    #endregion
    #region Private Methods

    void Awake()
    {
        TextAsset textAsset = Resources.Load<TextAsset>("Design/IAP");
        // Resources.Load returns null for a missing asset, which makes this line throw.
        _StoreItems = JsonConvert.DeserializeObject<Dictionary<string, IAPStoreItemData>>(textAsset.text);
    }

    #endregion
    #region Public Methods

    public void RetrieveIAPItems(Action<List<IAPStoreItemData>> onSuccess, Action onFailure)
    {
        StartCoroutine(RetrieveStoreItems_Coroutine(onSuccess, onFailure));
    }

    public void TryPurchase(IAPStoreItemData iapItem, Action onSuccess = null, Action onFailure = null)
    {
        // Null callbacks become no-ops so the handler can invoke them unconditionally.
        onSuccess = onSuccess ?? delegate { };
        onFailure = onFailure ?? delegate { };

        // The handler's failure message is discarded; callers only learn that the purchase failed.
        _PurchaseHandler.TryPurchaseProduct(iapItem.ProductIdentifier, onSuccess, returnedFailureMsg =>
        {
            onFailure();
        });
    }

    #endregion
    #region Coroutinrs

    IEnumerator RetrieveStoreItems_Coroutine(Action<List<IAPStoreItemData>> onSuccess, Action onFailure)
    {
        List<IAPProductData> iapProducts = new List<IAPProductData>();
        string errorMessage = string.Empty;
        bool requestComplete = false;

        // Either callback raises requestComplete; the loop below polls it once per frame, so a
        // synchronous callback also works.
        _PurchaseHandler.GetProducts(returnedProducts =>
        {
            requestComplete = true;
            iapProducts.AddRange(returnedProducts);
        }, returnedErrorMessage =>
        {
            requestComplete = true;
            errorMessage = returnedErrorMessage;
        });

        // Wait for response
        while (!requestComplete)
        {
            yield return null;
        }

        // Handle error
        if (!String.IsNullOrEmpty(errorMessage))
        {
            yield return StartCoroutine(ShowError(errorMessage, onFailure));
            yield break;
        }

        // Filter items from VG that match what is set up on the IAP Store.
        List<IAPStoreItemData> existingStoreItems = new List<IAPStoreItemData>(_StoreItems.Values);
        List<IAPStoreItemData> displayStoreItems = new List<IAPStoreItemData>();

        foreach (IAPProductData iapData in iapProducts)
        {
            // Takes the first item with a matching Google id, so items sharing an id beyond the
            // first are never shown.
            IAPStoreItemData existingStoreItem = existingStoreItems.Find(currentStoreItem =>
            {
                if (currentStoreItem != null && currentStoreItem.ProductIdentifier == iapData.ProductId)
                {
                    return true;
                }
                return false;
            });

            // Returned products with no matching item, or whose item has _Visible false, are
            // skipped.
            if (existingStoreItem != null && existingStoreItem._Visible)
            {
                displayStoreItems.Add(existingStoreItem);
            }
        }

        // Sort the final list
        displayStoreItems.Sort((a, b) =>
        {
            // List.Sort is not stable, so items with equal _SortOrder may come out in any order.
            return a._SortOrder.CompareTo(b._SortOrder);
        });

        onSuccess(displayStoreItems);
    }

    IEnumerator ShowError(string errorMessage, Action onFailure)
    {
        bool accepted = false;

        while (!accepted)
        {
            yield return null;
        }

        if (onFailure != null)
        {
            onFailure();
        }
    }

    #endregion
}
