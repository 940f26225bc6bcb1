/*
 * Gives a GameObject's name cut at its first '(' and trimmed: "Enemy (Clone)" becomes "Enemy".
 */
using UnityEngine;

public static class Extension
{
	public static string AnalyticsName(this GameObject gameObject)
	{
		string[] names = gameObject.name.Split('(');
		if (names.Length == 0)
		{
			return "UNKNOWN";
		}
		return names[0].Trim();
	}
}
