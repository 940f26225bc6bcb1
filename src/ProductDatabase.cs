/*
 * Serializable product definitions stored as a Unity-serialized list on the ProductDatabase
 * component; each Product exposes read-only views of its serialized fields.
 */
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
public class Product
{
    [SerializeField]
    private string _ProductId;

    /// <summary>
    /// The enum is stored as a string, and SerializeEnumAsString.StringToEnum converts it again on
    /// every PurchaseType read.
    /// </summary>
    [SerializeEnumAsString(typeof(PurchaseType)), SerializeField]
    private string _PurchaseType;

    /// <summary>
    /// The price paid in game currency.
    /// </summary>
    [SerializeField]
    private Currency _CurrencyCost;

    [SerializeField]
    private string _IapId;

    /// <summary>
    /// The currency granted by the product.
    /// </summary>
    [SerializeField]
    private Currency _CurrencyContents;


    public string ProductId
    {
        get
        {
            return _ProductId;
        }
    }

    public PurchaseType PurchaseType
    {
        get
        {
            return SerializeEnumAsString.StringToEnum<PurchaseType>(_PurchaseType);
        }
    }

    public Currency Cost
    {
        get
        {
            return _CurrencyCost;
        }
    }

    public string IapId
    {
        get
        {
            return _IapId;
        }
    }

    public Currency CurrencyContents
    {
        get
        {
            return _CurrencyContents;
        }
    }
}

public class ProductDatabase : MonoBehaviour
{
    [SerializeField]
    private List<Product> _Products;

    public List<Product> Products
    {
        get
        {
            // Returns the serialized list itself, so changes made by callers alter the component's
            // data.
            return _Products;
        }
    }
}
