/*
 * Extracts the store-specific receipt text and signature from the JSON receipt that Unity IAP
 * attaches to a purchased product, always starting from its Payload field.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// InAppPurchase(IAP)に関する定型処理を書くクラス
/// </summary>
public class GameIAPUtility  {

	 /// <summary>
	 /// iOS用のReceiptを取得する
	 /// </summary>
	 public static string GetAppleReceipt(PurchaseEventArgs purchaseEventArgs)
	 {
        JToken json = JObject.Parse(purchaseEventArgs.purchasedProduct.receipt)["Payload"];
        string receipt = json.Value<string>();

        return receipt;
    }
    /// <summary>
    /// Android用のReceiptを取得する
    /// </summary>
    public static string GetGooglePlayReceipt(PurchaseEventArgs purchaseEventArgs)
    {
        // For Google Play the Payload is itself a JSON string. ToString on a string token returns
        // the raw text, so it parses into a second object holding the json and signature fields.
        string payloadString = JObject.Parse(purchaseEventArgs.purchasedProduct.receipt)["Payload"].ToString();
        var payloadJson = JObject.Parse(payloadString);

        string receipt = payloadJson["json"].Value<string>();
        return receipt;
    }

    /// <summary>
    /// Android用のSignatureの文字列をPayLoadから取得する。
    /// </summary>
    public static string GetGooglePlaySignature(PurchaseEventArgs purchaseEventArgs)
	{
        // If a key is missing, the indexer returns null and the next call on it throws.
        string payloadString = JObject.Parse(purchaseEventArgs.purchasedProduct.receipt)["Payload"].ToString();
        var payloadJson = JObject.Parse(payloadString);

        string sig = payloadJson["signature"].Value<string>();
        return sig;
    }
}
