/*
 * Caches Resources.Load results by lowercased path, so repeated loads of the same path return the
 * same object. A failed load logs an error and is not cached, so it is tried again on every call.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SharedResources {
    private static Dictionary<string, object> _resources = new Dictionary<string, object>();

    public static T Load<T>(string path) where T : class {
        path = path.ToLower();

        if (_resources.ContainsKey(path)) {
            return _resources[path] as T;
        }

        T res = Resources.Load(path, typeof(T)) as T;
        if (res != null) {
            _resources.Add(path, res);
        }
        else {
            Debug.LogError(string.Format("SharedResources.Load can't load {0}", path));
        }
        return res;
    }

    public static void ClearResources() {
        // Only empties the cache dictionary.
        _resources.Clear();
    }
}
