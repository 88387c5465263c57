/*
 * Keeps reference-counted caches of downloaded Unity asset bundles, keyed by bundle name, and of
 * the objects loaded from them, keyed by ABInfo.Path. Co_GetObject and Co_GetDecryptObject share
 * one acquire flow: the first caller creates an entry in LOADING state and does the work, and
 * later callers raise the count and poll each frame until the entry reads LOADED.
 * Co_LoadAssetBundle limits downloads to 20 at a time, except for priority assets, and retries
 * failed downloads. UnloadObject releases one reference on both the object and its bundle, and
 * queues the request for LateUpdate while isBundleUnload is false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class BundleDataManager : Singleton<BundleDataManager>
{
    /// <summary>
    /// Bundle cache entry; nRefCount counts acquisitions, and state lets concurrent callers wait on
    /// the single caller doing the download.
    /// </summary>
    private class AssetBundle_Info
    {
        public AssetBundle ibundle;
        public int nRefCount;
        public LOADING_STATE state;
    }

    /// <summary>
    /// Object cache entry; bundleName points back to the bundle entry whose count UnloadObject
    /// lowers, and abinfo lets ClearIcons issue an unload for it.
    /// </summary>
    private class Object_Info
    {
        public UnityEngine.Object iobject;
        public string bundleName;
        public ABInfo abinfo;
        public int nRefCount;
        public LOADING_STATE state;
    }

    enum LOADING_STATE
    {
        EMPTY,
        LOADING,
        LOADED
    }

    /// <summary>
    /// Downloads in flight in Co_LoadAssetBundle; new non-priority downloads wait while this is 20
    /// or more.
    /// </summary>
    private int nLoadingcount;
    private int defLoadRetryCount = 50;
    /// <summary>
    /// Retries left per URL, seeded by StartLoad and removed by EndLoad.
    /// </summary>
    Dictionary<string, int> dicLoadingRetryCounter = new Dictionary<string, int>();

    /// <summary>
    /// When false, UnloadObject only queues requests into listRemoveObjects.
    /// </summary>
    private bool isBundleUnload = true;
    public bool IsBundleUnload
    {
        get { return isBundleUnload; }
        set { }
    }

    private Dictionary<string, AssetBundle_Info> dicAssetBundles = new Dictionary<string, AssetBundle_Info>();
    private Dictionary<string, Object_Info> dicObjects = new Dictionary<string, Object_Info>();

    private List<string> listLoaingAsset = new List<string>();
    private List<ABInfo> listRemoveObjects = new List<ABInfo>();

    #region PriorityAssets

    /// <summary>
    /// Asset names that skip the concurrent-download limit.
    /// </summary>
    private List<string> strDefaultSet = new List<string>
    {
        "f2setc26",
        "f3setc11",
        "f4setc9",
        "msetc25",
        "m3setc11",
        "m4setc7"
    };

    /// <summary>
    /// Lowercase path fragments; an ABInfo.Path containing any of them also skips the limit.
    /// </summary>
    private List<string> strPriority = new List<string>
    {
        "/ui/"
    };
    #endregion

    private void OnApplicationPause(bool pause)
    {
        if (MyAssetBundleManager.Inst != null)
        {
            MyAssetBundleManager.Inst.SaveFile();
        }
    }

    private void OnApplicationQuit()
    {
        if (MyAssetBundleManager.Inst != null)
        {
            MyAssetBundleManager.Inst.SaveFile();
        }
    }

    /// <summary>
    /// Seeds only when absent, so recursive retries keep the already decremented count instead of
    /// resetting it to defLoadRetryCount.
    /// </summary>
    private void StartLoad(string resourceURL)
    {
        if (!dicLoadingRetryCounter.ContainsKey(resourceURL))
        {
            dicLoadingRetryCounter[resourceURL] = defLoadRetryCount;
        }
    }

    /// <summary>
    /// StartLoad must have run for this URL, or the indexer throws. Starting from 50, failures 1 to
    /// 49 return true and failure 50 reaches 0 and returns false, so at most 49 retries are
    /// allowed.
    /// </summary>
    private bool IsRetry(string resourceURL)
    {
        // 남은 로드 재시도가 있는지.
        dicLoadingRetryCounter[resourceURL] -= 1;
        if (dicLoadingRetryCounter[resourceURL] > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Removing the counter gives the next load of this URL a full retry budget.
    /// </summary>
    private void EndLoad(string resourceURL)
    {
        dicLoadingRetryCounter.Remove(resourceURL);
    }


    #region Bundle
    public int GetBundleCount()
    {
        return dicAssetBundles.Count;
    }

    public int GetObjectCount()
    {
        return dicObjects.Count;
    }

    /// <summary>
    /// Same acquire flow as Co_GetObject, but the object comes from Co_DecryptedAsset. If the
    /// bundle download fails, the coroutine ends without calling acObject.
    /// </summary>
    public IEnumerator Co_GetDecryptObject(
        bool isBundle,
        ABInfo info,
        string bundlename,
        string filename,
        string bundleURL,
        Action<object> acObject)
    {
        if (!dicAssetBundles.ContainsKey(bundlename))
        {
            // The entry is added before the first yield, so callers arriving during the download
            // take the else branch and wait instead of downloading again.
            dicAssetBundles[bundlename] = new AssetBundle_Info();
            dicAssetBundles[bundlename].state = LOADING_STATE.LOADING;

            yield return StartCoroutine(Co_LoadAssetBundle(
                isBundle,
                filename,
                info,
                bundleURL,
                bundlename,
                (AssetBundle assetbundle) =>
                {
                    dicAssetBundles[bundlename].ibundle = assetbundle;
                }));

            // A null bundle means the download failed; removing the entry ends the wait loop below
            // for other callers.
            if (dicAssetBundles[bundlename].ibundle == null)
            {
                dicAssetBundles.Remove(bundlename);
                yield break;
            }

            dicAssetBundles[bundlename].state = LOADING_STATE.LOADED;
            dicAssetBundles[bundlename].nRefCount++;
        }
        else
        {
            dicAssetBundles[bundlename].nRefCount++;
        }

        // Also exits if the entry disappears because the loading caller failed.
        while (dicAssetBundles.ContainsKey(bundlename) && dicAssetBundles[bundlename].state != LOADING_STATE.LOADED)
        {
            yield return 0;
        }

        if (!dicObjects.ContainsKey(info.Path))
        {
            // The bundle was removed while waiting, so the request restarts through Co_GetObject.
            if (!dicAssetBundles.ContainsKey(bundlename))
            {
                yield return StartCoroutine(Co_GetObject(isBundle, info, bundlename, filename, bundleURL, acObject));
                yield break;
            }

            UnityEngine.Object loadedobj = null;
            // The placeholder in LOADING state makes other callers for this path wait rather than
            // load it again.
            dicObjects[info.Path] = new Object_Info();
            dicObjects[info.Path].state = LOADING_STATE.LOADING;

            yield return StartCoroutine(
                Co_DecryptedAsset(filename, dicAssetBundles[bundlename].ibundle, info.Path, (obj) =>
            {
                loadedobj = obj;
            }));
            dicObjects[info.Path].iobject = loadedobj;

            dicObjects[info.Path].abinfo = info;
            dicObjects[info.Path].bundleName = bundlename;

            // Reports the bundle to MyAssetBundleManager only while CheckDownloaded says it is not
            // yet recorded.
            if (MyAssetBundleManager.Inst != null && !MyAssetBundleManager.Inst.CheckDownloaded(info))
            {
                MyAssetBundleManager.Inst.LoadedAssetbundle(info);
            }

            dicObjects[info.Path].state = LOADING_STATE.LOADED;
            dicObjects[info.Path].nRefCount++;
        }
        else
        {
            // Waiting callers count as references as soon as they arrive.
            dicObjects[info.Path].nRefCount++;

            while (dicObjects[info.Path].state != LOADING_STATE.LOADED)
            {
                yield return 0;
            }
        }
      

        // Every caller for the same path receives the same cached instance.
        acObject(dicObjects[info.Path].iobject);
    }

    /// <summary>
    /// Downloads or reuses the bundle, then loads the asset from it directly.
    /// </summary>
    public IEnumerator Co_GetObject(
        bool isBundle,
        ABInfo info,
        string bundlename,
        string filename,
        string bundleURL,
        Action<object> acObject)
    {
        if (!dicAssetBundles.ContainsKey(bundlename))
        {
            dicAssetBundles[bundlename] = new AssetBundle_Info();
            dicAssetBundles[bundlename].state = LOADING_STATE.LOADING;

            yield return StartCoroutine(Co_LoadAssetBundle(
                isBundle,
                filename,
                info,
                bundleURL,
                bundlename,
                (AssetBundle assetbundle) =>
                {
                    dicAssetBundles[bundlename].ibundle = assetbundle;
                }));

            if (dicAssetBundles[bundlename].ibundle == null)
            {
                dicAssetBundles.Remove(bundlename);
                yield break;
            }

            dicAssetBundles[bundlename].state = LOADING_STATE.LOADED;
            dicAssetBundles[bundlename].nRefCount++;
        }
        else
        {
            dicAssetBundles[bundlename].nRefCount++;
        }

        while (dicAssetBundles.ContainsKey(bundlename) && dicAssetBundles[bundlename].state != LOADING_STATE.LOADED)
        {
            yield return 0;
        }

        if (!dicObjects.ContainsKey(info.Path))
        {
            if (!dicAssetBundles.ContainsKey(bundlename))
            {
                yield return StartCoroutine(Co_GetObject(isBundle, info, bundlename, filename, bundleURL, acObject));
                yield break;
            }

            dicObjects[info.Path] = new Object_Info();
            dicObjects[info.Path].state = LOADING_STATE.LOADING;
            dicObjects[info.Path].bundleName = bundlename;
            dicObjects[info.Path].abinfo = info;

            // The asset name is filename with every "_icon" removed, so "sword_icon" loads
            // "sword".
            var req = (AssetBundleRequest)dicAssetBundles[bundlename].ibundle.LoadAssetAsync(filename.Replace("_icon", string.Empty));
            while (!req.isDone)
            {
                yield return req;
            }
            
            dicObjects[info.Path].iobject = req.asset;

            if (MyAssetBundleManager.Inst != null && !MyAssetBundleManager.Inst.CheckDownloaded(info))
            {
                MyAssetBundleManager.Inst.LoadedAssetbundle(info);
            }

            dicObjects[info.Path].state = LOADING_STATE.LOADED;
            dicObjects[info.Path].nRefCount++;
        }
        else
        {
            dicObjects[info.Path].nRefCount++;
            while (dicObjects[info.Path].state != LOADING_STATE.LOADED)
            {
                yield return 0;
            }
        }
        
        acObject(dicObjects[info.Path].iobject);
    }
    #endregion

    /// <summary>
    /// Example: two callers got one object from bundle B, so both counts are 2. The first unload
    /// leaves 1 and 1 and frees nothing. The second reaches 0 and 0, so B is unloaded and both
    /// entries are removed.
    /// </summary>
    public void UnloadObject(ABInfo info)
    {
        if (!isBundleUnload)
        {
            listRemoveObjects.Add(info);
            return;
        }

        if (dicObjects.ContainsKey(info.Path))
        {
            dicObjects[info.Path].nRefCount--;

            // An entry with no bundle name is dropped at once, whatever its count.
            if(dicObjects[info.Path].bundleName == null)
            {
                dicObjects.Remove(info.Path);
                return;
            }

            if (dicAssetBundles.ContainsKey(dicObjects[info.Path].bundleName))
            {
                dicAssetBundles[dicObjects[info.Path].bundleName].nRefCount--;
            }

            // The bundle is freed only when it has no references and has finished loading.
            if (dicAssetBundles[dicObjects[info.Path].bundleName].nRefCount <= 0
                && dicAssetBundles[dicObjects[info.Path].bundleName].state == LOADING_STATE.LOADED)
            {
                {
                    // Unload(true) also destroys assets already loaded from the bundle;
                    // Unload(false) drops only the bundle and leaves loaded objects alive.
                    if (dicObjects[info.Path].iobject != null && dicObjects[info.Path].iobject.GetType() == typeof(AudioClip))
                    {
                        dicAssetBundles[dicObjects[info.Path].bundleName].ibundle.Unload(true);
                    }
                    else
                    {
                        dicAssetBundles[dicObjects[info.Path].bundleName].ibundle.Unload(false);
                    }
                    dicAssetBundles.Remove(dicObjects[info.Path].bundleName);
                }
            }

            // The object entry is dropped only when its own count reaches zero, which can happen
            // after its bundle is already gone.
            if (dicObjects[info.Path].nRefCount <= 0)
            {
                dicObjects[info.Path].iobject = null;
                dicObjects.Remove(info.Path);
            }
        }
    }

    /// <summary>
    /// Returns true even for an entry that is still LOADING.
    /// </summary>
    public bool ContainObject(ABInfo info)
    {
        if (dicObjects.ContainsKey(info.Path) && dicObjects[info.Path] != null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Drains queued unloads once unloading is enabled; each queued entry releases one reference.
    /// </summary>
    public void LateUpdate()
    {
        if (!isBundleUnload)
        {
            return;
        }

        if (listRemoveObjects.Count == 0)
        {
            return;
        }
        
        foreach (var info in listRemoveObjects)
        {
            UnloadObject(info);
        }
        listRemoveObjects.Clear();
    }

    /// <summary>
    /// Matches entries whose bundle name contains "icon". They are collected first because
    /// UnloadObject removes from dicObjects, and changing a Dictionary during foreach throws. Each
    /// match releases only one reference.
    /// </summary>
    public void ClearIcons()
    {
        List<ABInfo> tlist = new List<ABInfo>();

        foreach(var info in dicObjects)
        {
            if(info.Value.bundleName != null && info.Value.bundleName.Contains("icon"))
            {
                tlist.Add(info.Value.abinfo);
            }
        }

        foreach(var info in tlist)
        {
            if (info != null)
            {
                UnloadAsset(info);
            }
        }
    }

    /// <summary>
    /// Drops everything regardless of reference counts; Unload(true) also destroys objects loaded
    /// from the bundles.
    /// </summary>
    public void ClearAll()
    {

        foreach (var i in dicObjects)
        {
            i.Value.iobject = null;
        }
        dicObjects.Clear();

        foreach (var i in dicAssetBundles)
        {
            i.Value.ibundle.Unload(true);
        }
        dicAssetBundles.Clear();
    }

    public void UnloadAsset(ABInfo info)
    {
        UnloadObject(info);
    }

    /// <summary>
    /// Output is 2 × fileName.Length bytes shorter than the input. Those leading bytes are skipped,
    /// the last sLocation input bytes become the head, and the bytes between them become the tail.
    /// </summary>
    byte[] DecryptMethod(byte[] encryptedData, string fileName)
    {
        var sFileName = fileName;
        var sfileNameLen = sFileName.Length;
        var sRemoveList = sFileName.Length * 2;
        var data = encryptedData;
        var dataLen = data.Length;
        var originLen = dataLen - sRemoveList;
        var decryptedData = new byte[originLen];
        // s 위치
        var sLocation = originLen / 10 / (sfileNameLen / 2) * (sfileNameLen * 2 + 1);
        var lastIndex = originLen - 1;
        var nofirstS = lastIndex - sLocation + 1 + sRemoveList;
        var loc1 = 0;
        var loc2 = 0;
        // Continuing the example: nofirstS is 63, so output 0 to 44 comes from input 63 to 107,
        // and output 45 to 99 comes from input 8 to 62.
        for (var i = 0; i < originLen; i++)
        {
            if (i < sLocation)
            {
                decryptedData[i] = data[i + nofirstS];
                loc2++;
            }
            else
            {
                decryptedData[i] = data[i - sLocation + sRemoveList];
                loc1++;
            }
        }
        return decryptedData;
    }

    /// <summary>
    /// Loads a TextAsset whose bytes, after DecryptMethod keyed on the TextAsset's own name, form
    /// another bundle. That bundle is loaded from memory and the asset named like the bundle, minus
    /// its extension, is passed on. Unload(false) then frees the inner bundle but keeps the
    /// returned object.
    /// </summary>
    public IEnumerator Co_DecryptedAsset(
        string filename, AssetBundle bundle,
        string objectname, Action<UnityEngine.Object> acObject)
    {
        AssetBundleRequest req = bundle.LoadAssetAsync(filename);
        yield return req;

        var encryptedAsset = req.asset as TextAsset;
        var encryptedData = encryptedAsset.bytes;
        var decryptedData = DecryptMethod(encryptedData, encryptedAsset.name);

        var acr = AssetBundle.LoadFromMemoryAsync(decryptedData);
        while (!acr.isDone)
        {
            yield return acr;
        }

        AssetBundle decryptedAsset = acr.assetBundle;
        acObject(decryptedAsset.LoadAsset(Path.GetFileNameWithoutExtension(decryptedAsset.name)));
        decryptedAsset.Unload(false);
    }

    public IEnumerator Co_LoadAssetBundle(bool isbundle, string filename, ABInfo info, string URLPath, string bundlename, Action<AssetBundle> assetbundle)
    {
        bool bisPriority = false;
        foreach(var s in strPriority)
        {
            if(info.Path.ToLower().Contains(s))
            {
                bisPriority = true;
                break;
            }
        }
        // Waits a frame at a time while 20 downloads run, unless the asset is in strDefaultSet or
        // its path is a priority path.
        while (nLoadingcount >= 20 && !strDefaultSet.Contains(info.AssetName) && !bisPriority)
            yield return null;

        nLoadingcount++;

        // Writes CRC and Version into info through out parameters before they are used for the
        // cache lookup.
        Singleton<BundleLoader>.Inst.GetBundleCrc(isbundle, bundlename, out info.CRC, out info.Version);

        StartLoad(URLPath);
        // The URL goes through AntiCache.URLAntiCacheRandomizer and is lowercased. The cache
        // reuses a stored copy only when version and CRC match.
        using (WWW www = WWW.LoadFromCacheOrDownload(AntiCache.URLAntiCacheRandomizer(URLPath).ToLower(), info.Version, info.CRC))
        {
            yield return www;

            if (www.error != null)
            {
                // Decremented before any retry because the recursive call increments it again.
                nLoadingcount--;

                // Timeouts retry at once and do not use the IsRetry budget.
                if (www.error.ToLower().Contains("timed out"))
                {
                    yield return StartCoroutine(Co_LoadAssetBundle(isbundle, filename, info, URLPath, bundlename, assetbundle));
                    yield break;
                }
                else if (IsRetry(URLPath))
                {
                    // 연결은 됬지만 객체가 없는 경우.
                    // 어쩌다가 불충분한 캐시데이타가 있을 수 있다.
                    yield return new WaitForSeconds(0.1f);
                    yield return StartCoroutine(Co_LoadAssetBundle(isbundle, filename, info, URLPath, bundlename, assetbundle));
                    yield break;
                }

                // Retries are used up: the error is logged and shown, and the callback is not
                // called, so the caller sees a null bundle.
                Debug.LogError(www.error + ":" + URLPath + "\n" + info.AssetName);
                ErrorPopup.PopupWWW(www.error + "\n", info.AssetName);
                yield break;
            }

            // Passes the bundle to the caller before the WWW is disposed.
            assetbundle(www.assetBundle);
            www.Dispose();
        }
        EndLoad(URLPath);

        nLoadingcount--;
        yield return null;
    }
}
