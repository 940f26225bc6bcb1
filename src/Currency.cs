/*
 * Holds a Unity-serializable list of currency id and amount pairs, with each id stored as a
 * string. Amounts are read, set, credited and scaled by id. Lookups use the first pair whose id
 * matches, and SetAmount appends a new pair when none matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class Currency : ICloneable
{
    /// <summary>
    /// Keeps the id as a string for serialization and parses it back on every read of CurrencyId.
    /// </summary>
    [Serializable]
    private class CurrencyPair
    {
        [SerializeField]
        private int _Amount;

        [SerializeEnumAsString(typeof(CurrencyId))]
        [SerializeField] private string _CurrencyId = CurrencyId.None.ToString();

        public CurrencyPair(CurrencyId currencyId, int amount)
        {
            _CurrencyId = currencyId.ToString();
            _Amount = amount;
        }

        public CurrencyId CurrencyId
        {
            get { return SerializeEnumAsString.StringToEnum<CurrencyId>(_CurrencyId); }
            set { _CurrencyId = value.ToString(); }
        }

        public int Amount
        {
            get { return _Amount; }
            set { _Amount = value; }
        }
    }

    [SerializeField]
    private List<CurrencyPair> _Currencies = new List<CurrencyPair>();

    /// <summary>
    /// Arguments alternate id and amount, e.g. (id, 5). An odd count throws, and an element of the
    /// wrong type throws on its cast. Amounts are stored unclamped, and a repeated id adds another
    /// pair, of which lookups only see the first.
    /// </summary>
    public Currency(params object[] pairs)
    {
        if ((pairs.Length % 2) != 0)
            throw new ArgumentException("Construction parameters must be CurrencyId and int pairs");

        for (var i = 0; i < pairs.Length; i += 2)
        {
            _Currencies.Add(new CurrencyPair((CurrencyId)pairs[i], (int)pairs[i + 1]));
        }
    }

    public Currency(Dictionary<CurrencyId, int> pairs)
    {
        foreach (var pair in pairs)
        {
            _Currencies.Add(new CurrencyPair(pair.Key, pair.Value));
        }
    }

    /// <summary>
    /// Each pair becomes "Id:Amount " in list order, trailing space included, so an empty list
    /// gives an empty string.
    /// </summary>
    public override string ToString()
    {
        var text = string.Empty;
        foreach (var pair in _Currencies)
        {
            text += string.Format("{0}:{1} ", pair.CurrencyId.ToString(), pair.Amount);
        }
        return text;
    }

    /// <summary>
    /// The bare new Currency() runs the params constructor with an empty array, and the initializer
    /// then replaces that list.
    /// </summary>
    public object Clone()
    {
        // Each CurrencyPair is copied, so changing an amount on the clone leaves the source as it
        // is.
        return new Currency() {
            _Currencies = _Currencies.Select(pair => new CurrencyPair(pair.CurrencyId, pair.Amount)).ToList()
        };
    }

    public void ForEachAmount(System.Action<CurrencyId, int> action)
    {
        if (action == null) return;
        _Currencies.ForEach(pair => action(pair.CurrencyId, pair.Amount));
    }

    public int GetAmount(CurrencyId currencyId)
    {
        var pair = GetCurrencyPair(currencyId);
        if (pair != null)
        {
            return pair.Amount;
        }

        return 0;
    }

    public void SetAmount(CurrencyId currencyId, int amount)
    {
        // Stored amounts never go below zero; -3 is saved as 0.
        amount = Mathf.Max(amount, 0);

        var pair = GetCurrencyPair(currencyId);
        if (pair != null)
        {
            pair.Amount = amount;
        }
        else
        {
            _Currencies.Add(new CurrencyPair(currencyId, amount));
        }
    }

    public void CreditAmount(CurrencyId currencyId, int amount)
    {
        // Because SetAmount clamps, crediting -15 to an amount of 10 leaves 0, not -5.
        SetAmount(currencyId, GetAmount(currencyId) + amount);
    }

    public Currency MultipliedBy(int multiplier)
    {
        var multiplied = new Currency();
        // Goes through SetAmount, so negative products clamp to 0 (5 × -2 gives 0), and repeated
        // ids in the source collapse into one pair holding the last value.
        ForEachAmount((currencyId, amount) => multiplied.SetAmount(currencyId, amount * multiplier));
        return multiplied;
    }

    private CurrencyPair GetCurrencyPair(CurrencyId currencyId)
    {
        return _Currencies.Find((pair) => pair.CurrencyId == currencyId);
    }
}
