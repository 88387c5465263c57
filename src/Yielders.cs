/*
 * Shared yield instructions for coroutines, so callers reuse one instance instead of allocating a
 * new one for each wait.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Yielders
{
    private static Dictionary<float, WaitForSeconds> _timeInterval = new Dictionary<float, WaitForSeconds>(100);

    private static WaitForEndOfFrame _endOfFrame = new WaitForEndOfFrame();
    public static WaitForEndOfFrame EndOfFrame
    {
        get { return _endOfFrame; }
    }

    private static WaitForFixedUpdate _fixedUpdate = new WaitForFixedUpdate();
    public static WaitForFixedUpdate FixedUpdate
    {
        get { return _fixedUpdate; }
    }

    /// <summary>
    /// Caches one WaitForSeconds per exact float value, so 0.1f and 0.10001f get separate entries;
    /// ClearSecond drops them all.
    /// </summary>
    public static WaitForSeconds GetSecond(float seconds)
    {
        if (!_timeInterval.ContainsKey(seconds))
            _timeInterval.Add(seconds, new WaitForSeconds(seconds));

        return _timeInterval[seconds];
    }

    public static void ClearSecond()
    {
        _timeInterval.Clear();
    }
}
