using UnityEngine;

/// <summary>
/// Keeps downloads fresh: a request address gets a query value of its own each time, so no HTTP
/// cache on the way answers an old copy of a table or bundle; ClearCache empties the bundle cache
/// before the login downloads.
/// </summary>
public static class AntiCache
{
	private static int m_Count = 0;

	public static string URLAntiCacheRandomizer(string _url)
	{
		++m_Count;
		string separator = _url.Contains("?") ? "&" : "?";
		return string.Format("{0}{1}p={2}{3}", _url, separator, System.DateTime.UtcNow.Ticks, m_Count);
	}

	public static void ClearCache()
	{
		Caching.CleanCache();
	}
}
