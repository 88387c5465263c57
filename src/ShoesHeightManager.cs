/*
 * Keeps shoe heights and start Y values per slot number in static dictionaries shared by every
 * caller. The setters overwrite any earlier value, and the getters fall back to 0.1 and 0 for
 * slots never set.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShoesHeightManager : MonoBehaviour
{
	private static Dictionary<int, float> g_heightDic = new Dictionary<int, float>();

	private static Dictionary<int, float> g_startYDic = new Dictionary<int, float>();

	public static void SetShoesHeight(int n, float fHeight)
	{
		// Removing first lets Add overwrite an existing slot without throwing.
		if (g_heightDic.ContainsKey(n))
		{
			g_heightDic.Remove(n);
		}
		g_heightDic.Add(n, fHeight);
	}

	public static void SetStartHeight(int n, float fStartY)
	{
		if (g_startYDic.ContainsKey(n))
		{
			g_startYDic.Remove(n);
		}
		g_startYDic.Add(n, fStartY);
	}

	public static float GetShoesHeightDictionary(int slot)
	{
		if (!g_heightDic.ContainsKey(slot))
		{
			return 0.1f;
		}
		return g_heightDic[slot];
	}

	public static float GetDefaultShoesHeight()
	{
		return 0.1f;
	}

	public static float GetStartYDictionary(int slot)
	{
		if (!g_startYDic.ContainsKey(slot))
		{
			return 0f;
		}
		return g_startYDic[slot];
	}

	public static float GetDefaultStartY()
	{
		return 0f;
	}
}
