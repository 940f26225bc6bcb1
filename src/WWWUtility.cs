/*
 * Appends a query parameter p made of two random seven-digit numbers, so "a.png" becomes something
 * like "a.png?p=12345677654321".
 */
using UnityEngine;

public static class WWWUtility
{
	public static string URLAntiCacheRandomizer(this string url)
	{
		// Generate numbers
		string _urlCacheString = string.Empty;
		_urlCacheString += Random.Range(1000000, 8000000).ToString();
		_urlCacheString += Random.Range(1000000, 8000000).ToString();
		
        var newURL = url + "?p=" + _urlCacheString;
		return newURL;
	}
}
