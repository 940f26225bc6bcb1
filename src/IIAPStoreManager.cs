/*
 * Exposes the store items as a dictionary keyed by string.
 */
using System.Collections.Generic;

public interface IIAPStoreManager {
    Dictionary<string, IAPStoreItemData> StoreItems { get; }
}
