/*
 * Downloads and caches the game's asset bundles during login, then serves individual asset loads
 * for the rest of the session. InitBundleLoader runs a fixed sequence. It fetches the server CRC
 * tables and compares them with the tables saved on the device to find new or changed entries. It
 * loads the name-to-bundle maps and groups the pending entries by asset type. It then downloads
 * each entry with progress shown on the login UI, and finally checks for keynote files.
 * Afterwards, the Co_Load coroutines resolve an ABInfo to a bundle name and URL and pass the work
 * to BundleDataManager. Any result whose id was registered through UnloadID is dropped. WWWLoad
 * and BundleDownload_File share one per-URL retry budget, kept by StartLoad, IsRetry and EndLoad.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;

public class BundleLoader : Singleton<BundleLoader>
{
    private const string RESOURCE_TYPE_VERSION = "Resource_Type_Version";

    /// <summary>
    /// Holds no state of its own: both accessors forward to BundleDataManager, so the flag is
    /// shared with every other user of that singleton.
    /// </summary>
    public bool IsBundleUnload
    {
        get
        {
            return Singleton<BundleDataManager>.Inst.IsBundleUnload;
        }
        set
        {
            Singleton<BundleDataManager>.Inst.IsBundleUnload = value;
        }
    }
    /// <summary>
    /// FindDownLoadList sets this to a jar:file URL rooted at Application.dataPath.
    /// </summary>
    string URL;

    string resourcePath = string.Empty;

    /// <summary>
    /// Bundle key to BundleInfo as saved on the device. After LoadStartCRC it keeps only entries
    /// whose CRC still matches the server. BundleDownload_File adds each finished download and
    /// saves the table again. GetBundleCrc, GetDownloadInfo and GetDownloadAnimationInfo all read
    /// from it.
    /// </summary>
    Dictionary<string, BundleInfo> dicLocalCRC;
    /// <summary>
    /// Saved file-resource table. LoadFileCRC reads and prunes it only when
    /// PlayerInfo.Inst.ResourcesFullDownload is set.
    /// </summary>
    Dictionary<string, BundleInfo> dicLocalFileCRC;
    /// <summary>
    /// Server bundle table, deserialized by LoadStartCRC; GetServerBundleInfo reads it.
    /// </summary>
    Dictionary<string, BundleInfo> dicServerCRC;
    /// <summary>
    /// Server file-resource table, filled by LoadFileCRC. GetBundleCrc reads it for non-bundle
    /// lookups, so it must be loaded before those calls.
    /// </summary>
    Dictionary<string, BundleInfo> dicServerFileCRC;
    /// <summary>
    /// Bundle entries that are missing locally or whose CRC differs from the server. On a first run
    /// with no saved table, this is the very same dictionary instance as dicServerCRC.
    /// </summary>
    Dictionary<string, BundleInfo> dicDownLoadCRC;
    /// <summary>
    /// File entries to download. Stays null unless ResourcesFullDownload is set, and
    /// FindDownLoadList checks for that null.
    /// </summary>
    Dictionary<string, BundleInfo> dicDownLoadFileCRC;

    /// <summary>
    /// Pending downloads grouped by the FindAssetType result, then by key. FindDownLoadList builds
    /// it and BundleDownload walks it group by group.
    /// </summary>
    Dictionary<string, Dictionary<string, BundleInfo>> dicTypeCRC;

    /// <summary>
    /// Maps a lowercase asset name without extension to the key of the packed bundle that holds it.
    /// A name that is absent is fetched as its own .unity3d file instead.
    /// </summary>
    Dictionary<string, string> dicNormalBundlePath;
    /// <summary>
    /// Same mapping as dicNormalBundlePath, but for animation assets; used by
    /// GetDownloadAnimationInfo.
    /// </summary>
    Dictionary<string, string> dicAnimationBundlePath;

    /// <summary>
    /// BundleDownload sets these per entry just before starting BundleDownload_File. That method
    /// reads them to choose its post-download handling and clears the one it used after a
    /// successful download.
    /// </summary>
    bool isPreload = false;
    bool isKeyNote = false;

    /// <summary>
    /// Progress counters. totalcount is every pending entry across all groups, currentcount is the
    /// downloads finished so far, counttype is the size of the current group, and indextype is the
    /// position within that group. Example: a group of 4 at indextype 1 with progress 0.5 shows
    /// (0.5 + 1) / 4 = 0.375.
    /// </summary>
    float totalcount = 0f;
    float currentcount = 0f;
    float counttype = 0f;
    float indextype = 0f;

    /// <summary>
    /// Found lazily with FindObjectOfType by LoadStartCRC and TableCount; LoadFileCRC and
    /// BundleDownload rely on it already being set.
    /// </summary>
    LoginUI m_LoginUI = null;

    private int waitCount = 3;
    /// <summary>
    /// Ids of loads whose results should be dropped. A load coroutine that finishes with a listed
    /// id removes that id once and skips its callback.
    /// </summary>
    private List<int> m_UnloadID = new List<int>();

    void Awake()
    {

    }

    /// <summary>
    /// For a non-bundle request the lookup uses the server file table; for a bundle request it uses
    /// the local bundle table. An unknown name yields crc 0 and version -1, and IsDownLoadedCheck
    /// treats -1 as not cached.
    /// </summary>
    public void GetBundleCrc(bool isbundle, string bundlename,out uint crc, out int version)
    {
        if( !isbundle )
        {
            if( !dicServerFileCRC.ContainsKey( bundlename ))
            {
                crc = 0;
                version = -1;
                return;
            }

            crc = dicServerFileCRC[bundlename].crc;
            version = dicServerFileCRC[bundlename].version;
        }
        else
        {
            if (!dicLocalCRC.ContainsKey(bundlename))
            {
                crc = 0;
                version = -1;
                return;
            }
            crc = dicLocalCRC[bundlename].crc;
            version = dicLocalCRC[bundlename].version;
        }
    }



    /// <summary>
    /// Uses the dictionary indexer, so a name that is not in the server table throws
    /// KeyNotFoundException instead of returning null.
    /// </summary>
    public BundleInfo GetServerBundleInfo(string name)
    {
        return dicServerCRC[name];
    }

    /// <summary>
    /// Each URL gets this many attempts. IsRetry decrements before it tests, so the counts go 5→4,
    /// 4→3, 3→2 and 2→1 as retries, and the fifth failure gives up.
    /// </summary>
    private int defLoadRetryCount = 5;
    private Dictionary<string, int> dicLoadingRetryCounter = new Dictionary<string, int>();

    public IEnumerator WWWLoad(string path, System.Action<WWW> callBack)
    {
        StartLoad(path);
        using (WWW www = new WWW(path))
        {
            yield return www;

            if (www.error != null)
            {
                // A timeout restarts the load at once. It never calls IsRetry, so timeouts do not
                // use up the per-URL budget.
                if( www.error.ToLower().Contains("timed out") )
                {
                    yield return StartCoroutine(WWWLoad(path, callBack));
                    yield break;
                }

                // Any other error waits 0.1 s and runs the whole coroutine again. StartLoad does
                // not reset an existing counter, so every recursive attempt draws from the same
                // budget.
                if( IsRetry(path) )
                {
                    yield return new WaitForSeconds(0.1f);
                    yield return StartCoroutine(WWWLoad(path, callBack));
                    yield break;
                }

                // Once the budget is spent, the error is logged and shown in a popup, and callBack
                // is never called. The fields the caller fills stay unchanged.
                Debug.LogError(www.error + ":" + path );
                ErrorPopup.PopupWWW(www.error + "\n" ,path);
                yield break;
            }
            callBack(www);
        }

        // Only reached on success. Removing the counter gives a later load of the same URL a fresh
        // budget.
        EndLoad(path);
    }

    /// <summary>
    /// The order matters. LoadStartCRC finds m_LoginUI, which LoadFileCRC uses. FindDownLoadList
    /// needs both download lists. BundleDownload needs dicTypeCRC. The GetDownloadInfo lookups need
    /// the bundle path maps.
    /// </summary>
    public IEnumerator InitBundleLoader()
    {       

        yield return StartCoroutine(LoadStartCRC());
        yield return StartCoroutine(LoadFileCRC());
        yield return StartCoroutine(LoadNormalBundlePath());
        yield return StartCoroutine(LoadAnimationBundlePath());
        yield return StartCoroutine(Singleton<BinaryDataReader>.Inst.BinaryDataRead());
        FindDownLoadList();
        yield return StartCoroutine(BundleDownload());
        yield return StartCoroutine(KeyNoteCheck());
    }

    /// <summary>
    /// Builds the URL from the BinaryDataDefine.resourcePath format with the asset URL, OS folder
    /// and file name, all lowercased. The body is then deserialized with BinaryFormatter into a
    /// string-to-string map. If the download fails for good, dicAnimationBundlePath stays unset.
    /// </summary>
    private IEnumerator LoadAnimationBundlePath()
    {
        string animationBundlePath = string.Format(BinaryDataDefine.resourcePath, Server.Inst.AssetURL, BinaryDataDefine.os, BinaryDataDefine.animationBundlePathFile).ToLower();
        yield return StartCoroutine(WWWLoad(animationBundlePath, (WWW www) =>
        {
            MemoryStream stream = new MemoryStream(www.bytes);
            BinaryFormatter formatter = new BinaryFormatter();
            object o = formatter.Deserialize(stream);
            dicAnimationBundlePath = (Dictionary<string, string>)o;
            stream.Close();
        }));
    }

    /// <summary>
    /// Same steps as LoadAnimationBundlePath, but for the map of non-animation assets used by
    /// GetDownloadInfo and the audio loaders.
    /// </summary>
    private IEnumerator LoadNormalBundlePath()
    {
        string normalBundlePath = string.Format(BinaryDataDefine.resourcePath, Server.Inst.AssetURL, BinaryDataDefine.os, BinaryDataDefine.normalBundlePathFile).ToLower();
        yield return StartCoroutine(WWWLoad(normalBundlePath, (WWW www) =>
        {
            MemoryStream stream = new MemoryStream(www.bytes);
            BinaryFormatter formatter = new BinaryFormatter();
            object o = formatter.Deserialize(stream);
            dicNormalBundlePath = (Dictionary<string, string>)o;
            stream.Close();
        }));
    }

    /// <summary>
    /// Clears everything BundleDataManager holds when this singleton's object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        Singleton<BundleDataManager>.Inst.ClearAll();
    }

    /// <summary>
    /// Fetches the server file table. When a full resource download is requested, it also works out
    /// which file resources to fetch. Progress fills the first half of the label during comparison
    /// and the second half during pruning. The label updates every 100 entries, so 250 entries show
    /// 0.2 and then 0.4 in the first half.
    /// </summary>
    private IEnumerator LoadFileCRC()
    {
        float currentCount = 0.0f;

        dicLocalFileCRC = MobileSaveLoad.readBinaryFromFile<Dictionary<string, BundleInfo>>(BinaryDataDefine.fileCRC);

        // Requires a LoginText object in the scene; its text becomes the progress label.
        string m_ErrorString = FindObjectOfType<LoginText>().GetText(LoginTextEnum.Login_Str02);

        string fileCRCPath = string.Format(BinaryDataDefine.resourcePath, Server.Inst.AssetURL, BinaryDataDefine.os, BinaryDataDefine.fileCRC).ToLower();
        yield return StartCoroutine(WWWLoad(fileCRCPath, (WWW www) =>
        {
            MemoryStream stream = new MemoryStream(www.bytes);
            BinaryFormatter formatter = new BinaryFormatter();
            object o = formatter.Deserialize(stream);
            dicServerFileCRC = (Dictionary<string, BundleInfo>)o;
            stream.Close();
        }));

        // When the flag is off, dicDownLoadFileCRC stays null and no file resources are queued.
        if( PlayerInfo.Inst.ResourcesFullDownload )
        {
            // With no saved table, every server entry is downloaded, and the empty local table is
            // filled as each download finishes.
            if (dicLocalFileCRC == null)
            {
                dicDownLoadFileCRC = dicServerFileCRC;
                dicLocalFileCRC = new Dictionary<string, BundleInfo>();
            }
            else
            {
                // An entry is queued when its key is missing locally or its CRC differs. Entries
                // that exist only in the local table are left as they are.
                dicDownLoadFileCRC = new Dictionary<string, BundleInfo>();

                foreach (KeyValuePair<string, BundleInfo> pair in dicServerFileCRC)
                {
                    if (dicLocalFileCRC.ContainsKey(pair.Key) == false)
                    {
                        dicDownLoadFileCRC[pair.Key] = pair.Value;
                    }
                    else if (dicLocalFileCRC[pair.Key].crc != pair.Value.crc)
                    {
                        dicDownLoadFileCRC[pair.Key] = pair.Value;
                    }

                    currentCount++;
                    if (currentCount % 100 == 0)
                    {
                        m_LoginUI.SetLabel(m_ErrorString, currentCount / dicServerFileCRC.Count * 0.5f);
                        yield return null;
                    }
                }
            }

            // Second pass: removes every queued key from the local table, so the table keeps only
            // entries that are still current.
            currentCount = 0;
            if (dicDownLoadFileCRC != null)
            {
                foreach (var pair in dicDownLoadFileCRC)
                {
                    if (dicLocalFileCRC.ContainsKey(pair.Key) == true)
                    {
                        dicLocalFileCRC.Remove(pair.Key);
                    }

                    currentCount++;
                    if (currentCount % 100 == 0)
                    {
                        m_LoginUI.SetLabel(m_ErrorString, 0.5f + currentCount / dicDownLoadFileCRC.Count * 0.5f);
                        yield return null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same comparison as LoadFileCRC, but always done and for the start-up bundle table. It yields
    /// after every entry rather than every 100. With 4 server entries, the first half shows 0,
    /// 0.125, 0.25 and 0.375, because the label is set before the counter increments.
    /// </summary>
    private IEnumerator LoadStartCRC()
    {
        if (m_LoginUI == null)
        {
            m_LoginUI = FindObjectOfType<LoginUI>();
        }

        string m_ErrorString = FindObjectOfType<LoginText>().GetText(LoginTextEnum.Login_Str02);

        float currentCount = 0.0f;

        dicLocalCRC = MobileSaveLoad.readBinaryFromFile<Dictionary<string, BundleInfo>>(BinaryDataDefine.startLoadCRC);

        string startLoadCRCPath = string.Format(BinaryDataDefine.resourcePath, Server.Inst.AssetURL, BinaryDataDefine.os, BinaryDataDefine.startLoadCRC).ToLower();
        yield return StartCoroutine(WWWLoad(startLoadCRCPath, (WWW www) => 
        {
            MemoryStream stream = new MemoryStream(www.bytes);
            BinaryFormatter formatter = new BinaryFormatter();
            object o = formatter.Deserialize(stream);
            dicServerCRC = (Dictionary<string, BundleInfo>)o;
            stream.Close();
        }));

        // First run: the server table object itself becomes the download list, so both names refer
        // to one dictionary.
        if (dicLocalCRC == null)
        {
            dicDownLoadCRC = dicServerCRC;
            dicLocalCRC = new Dictionary<string, BundleInfo>();
        }
        else
        {
            dicDownLoadCRC = new Dictionary<string, BundleInfo>();

            foreach (KeyValuePair<string, BundleInfo> pair in dicServerCRC)
            {
                if (dicLocalCRC.ContainsKey(pair.Key) == false)
                {
                    dicDownLoadCRC[pair.Key] = pair.Value;
                }
                else if (dicLocalCRC[pair.Key].crc != pair.Value.crc)
                {
                    dicDownLoadCRC[pair.Key] = pair.Value;
                }

                m_LoginUI.SetLabel(m_ErrorString,currentCount / dicServerCRC.Count * 0.5f);
                currentCount++;
                yield return null;
            }
        }

        // Stale keys are removed here, so local lookups fail for them until BundleDownload_File
        // records the new version.
        currentCount = 0;
        if (dicDownLoadCRC != null)
        {
            foreach (var pair in dicDownLoadCRC)
            {
                if (dicLocalCRC.ContainsKey(pair.Key) == true)
                {
                    dicLocalCRC.Remove(pair.Key);
                }

                m_LoginUI.SetLabel(m_ErrorString, 0.5f + currentCount / dicDownLoadCRC.Count * 0.5f);
                currentCount++;
                yield return null;
            }
        }
        // Forces the label to full once comparison and pruning end, since the per-entry values
        // never reach 1.0.
        m_LoginUI.SetLabel(m_ErrorString, 1.0f);

        // Runs after pruning, so the binary table entry is absent from the local table for this
        // session. Unless it is downloaded in this run, the table saved by BundleDownload_File
        // leaves it out too.
        if (dicLocalCRC.ContainsKey(BinaryDataDefine.binaryTableFile))
        {
            dicLocalCRC.Remove(BinaryDataDefine.binaryTableFile);
        }
    }

    /// <summary>
    /// An id registered while no load with it is pending stays in the list and suppresses the next
    /// load that uses it.
    /// </summary>
    public void UnloadID(int id)
    {
        m_UnloadID.Add(id);
    }

    public void UnloadAll()
    {
        Singleton<BundleDataManager>.Inst.ClearAll();
    }

    public void UnloadAsset(ABInfo info)
    {
        Singleton<BundleDataManager>.Inst.UnloadAsset(info);
    }

    /// <summary>
    /// Goes through the same BundleDataManager.UnloadAsset call as UnloadAsset.
    /// </summary>
    public void UnloadDecryptedAsset(ABInfo info)
    {
        Singleton<BundleDataManager>.Inst.UnloadAsset(info);
    }

    /// <summary>
    /// Maps a bundle path to a localized category label for the download progress display. Tests
    /// run top to bottom on the lowercased path and the first substring match wins. For example, a
    /// path containing "coupleobj" gets the coupleobj label before the "couple" test is reached. If
    /// nothing matches, the result is an empty string.
    /// </summary>
    string FindAssetString(string path)
    {
        string typestring = string.Empty;

        if (path.ToLower().Contains("ui"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str01);
        }
        else if (path.ToLower().Contains("dance"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str02);
        }
        else if (path.ToLower().Contains("emotion"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str03);
        }
        else if (path.ToLower().Contains("facial"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str04);
        }
        else if (path.ToLower().Contains("music"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str05);
        }
        else if (path.ToLower().Contains("stage"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str06);
        }
        else if (path.ToLower().Contains("waitingroom"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str07);
        }
        else if (path.ToLower().Contains("parts"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str08);
        }
        else if (path.ToLower().Contains("acc"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str09);
        }
        else if (path.ToLower().Contains("set"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str10);
        }
        else if (path.ToLower().Contains("animation"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str11);
        }
        else if (path.ToLower().Contains("icon"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str12);
        }
        else if (path.ToLower().Contains("notice"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str13);
        }
        else if (path.ToLower().Contains("noticeicon"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str14);
        }
        else if (path.ToLower().Contains("sharedtexture"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str15);
        }
        else if (path.ToLower().Contains("keynote"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str16);
        }
        else if (path.ToLower().Contains("coupleobj"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str17);
        }
        else if (path.ToLower().Contains("couple"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str18);
        }
        else if (path.ToLower().Contains("particle"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str19);
        }
        else if (path.ToLower().Contains("balloon"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str20);
        }
        else if (path.ToLower().Contains("text"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str21);
        }
        else if (path.ToLower().Contains("blueprint"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str12);
        }
        else if (path.ToLower().Contains("binarytable"))
        {
            // This one category takes its text from LoginText; every other branch uses
            // TextManager.
            typestring = LoginText.Inst.GetText(LoginTextEnum.Login_Str04);
        }
        else if (path.ToLower().Contains("normal"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str22);
        }
        else if (path.ToLower().Contains("rank"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str23);
        }
        else if (path.ToLower().Contains("showmethebeat"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str24);
        }
        else if (path.ToLower().Contains("bomb"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str25);
        }
        else if (path.ToLower().Contains("item"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str22);
        }
        else if (path.ToLower().Contains("brooch"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str22);
        }
        else if (path.ToLower().Contains("profile"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str22);
        }
        else if (path.ToLower().Contains("fam"))
        {
            typestring = TextManager.Inst.GetText(TextEnum.Download_Str22);
        }
        return typestring;
    }

    /// <summary>
    /// Gives the grouping key for dicTypeCRC using the same first-match order as FindAssetString.
    /// It adds "ui_th" and "ui_vi" ahead of "ui" so those paths form their own groups. A path that
    /// matches nothing falls into the group with an empty key.
    /// </summary>
    string FindAssetType(string path)
    {
        string typestring = string.Empty;

        if (path.ToLower().Contains("ui_th"))
        {
            typestring = "ui_th";
        }
        else if (path.ToLower().Contains("ui_vi"))
        {
            typestring = "ui_vi";
        }
        else if (path.ToLower().Contains("ui"))
        {
            typestring = "ui";
        }
        else if (path.ToLower().Contains("dance"))
        {
            typestring = "dance";
        }
        else if (path.ToLower().Contains("emotion"))
        {
            typestring = "emotion";
        }
        else if (path.ToLower().Contains("facial"))
        {
            typestring = "facial";
        }
        else if (path.ToLower().Contains("music"))
        {
            typestring = "music";
        }
        else if (path.ToLower().Contains("stage"))
        {
            typestring = "stage";
        }
        else if (path.ToLower().Contains("waitingroom"))
        {
            typestring = "waitingroom";
        }
        else if (path.ToLower().Contains("parts"))
        {
            typestring = "parts";
        }
        else if (path.ToLower().Contains("acc"))
        {
            typestring = "acc";
        }
        else if (path.ToLower().Contains("set"))
        {
            typestring = "set";
        }
        else if (path.ToLower().Contains("animation"))
        {
            typestring = "animation";
        }
        else if (path.ToLower().Contains("icon"))
        {
            typestring = "icon";
        }
        else if (path.ToLower().Contains("notice"))
        {
            typestring = "notice";
        }
        else if (path.ToLower().Contains("noticeicon"))
        {
            typestring = "noticeicon";
        }
        else if (path.ToLower().Contains("sharedtexture"))
        {
            typestring = "sharedtexture";
        }
        else if (path.ToLower().Contains("keynote"))
        {
            typestring = "keynote";
        }
        else if (path.ToLower().Contains("coupleobj"))
        {
            typestring = "coupleobj";
        }
        else if (path.ToLower().Contains("couple"))
        {
            typestring = "couple";
        }
        else if (path.ToLower().Contains("particle"))
        {
            typestring = "particle";
        }
        else if (path.ToLower().Contains("balloon"))
        {
            typestring = "balloon";
        }
        else if (path.ToLower().Contains("text"))
        {
            typestring = "text";
        }
        else if (path.ToLower().Contains("blueprint"))
        {
            typestring = "blueprint";
        }
        else if (path.ToLower().Contains("binarytable"))
        {
            typestring = "binarytable";
        }
        else if (path.ToLower().Contains("normal"))
        {
            typestring = "normal";
        }
        else if (path.ToLower().Contains("rank"))
        {
            typestring = "rank";
        }
        else if (path.ToLower().Contains("showmethebeat"))
        {
            typestring = "showmethebeat";
        }
        else if (path.ToLower().Contains("bomb"))
        {
            typestring = "bomb";
        }
        else if (path.ToLower().Contains("item"))
        {
            typestring = "item";
        }
        else if (path.ToLower().Contains("brooch"))
        {
            typestring = "brooch";
        }
        else if (path.ToLower().Contains("profile"))
        {
            typestring = "profile";
        }
        else if (path.ToLower().Contains("fam"))
        {
            typestring = "fam";
        }
        return typestring;
    }

    /// <summary>
    /// Must run after both CRC loads. It first makes sure a GameObject named AssetBundleManager
    /// with MyAssetBundleManager exists, because BundleDownload_File registers loaded assets
    /// through MyAssetBundleManager.Inst. It then groups the bundle and file download lists by
    /// asset type.
    /// </summary>
    void FindDownLoadList()
    {
        URL = "jar:file://" + Application.dataPath + "!/assets/";

        if (GameObject.Find("AssetBundleManager") == null)
        {
            GameObject assetbundleManager = new GameObject("AssetBundleManager");
            assetbundleManager.AddComponent<MyAssetBundleManager>();
        }

        dicTypeCRC = new Dictionary<string, Dictionary<string, BundleInfo>>();

        foreach (var pair in dicDownLoadCRC)
        {
            var path = pair.Value.path;

            var stype = FindAssetType(path);

            if (!dicTypeCRC.ContainsKey(stype))
            {
                dicTypeCRC[stype] = new Dictionary<string, BundleInfo>();
            }

            // Keys are unique within a group. A key that appears in both lists with the same type
            // keeps the file entry, because that loop runs second.
            dicTypeCRC[stype][pair.Key] = pair.Value;
        }

        if (dicDownLoadFileCRC != null)
        {
            foreach (var pair in dicDownLoadFileCRC)
            {
                var path = pair.Value.path;

                var stype = FindAssetType(path);

                if (!dicTypeCRC.ContainsKey(stype))
                {
                    dicTypeCRC[stype] = new Dictionary<string, BundleInfo>();
                }

                dicTypeCRC[stype][pair.Key] = pair.Value;
            }
        }
    }

    /// <summary>
    /// Updates the login UI with a per-group fraction next to the category label and the overall
    /// fraction. If no LoginUI exists, it returns without doing anything. The group fraction is
    /// capped at 1.0.
    /// </summary>
    private void TableCount(string type, float fprogress, float ftotalProgress)
    {
        if (m_LoginUI == null)
        {
            m_LoginUI = FindObjectOfType<LoginUI>();
            if (!m_LoginUI)
            {
                return;
            }
        }

        if (fprogress > 1.0f)
            fprogress = 1.0f;

        m_LoginUI.SetLabel(type, fprogress / 1.0f);
        m_LoginUI.Down(ftotalProgress);
    }

    /// <summary>
    /// Fetches one entry through Unity's cache keyed by URL, version and CRC, polling every frame
    /// to update progress. Preload and keynote entries give the download half of their group slot
    /// and the post-processing the other half. Example: a group of 2 at indextype 0 with progress
    /// 0.6 shows (0.3 + 0) / 2 = 0.15 for such an entry.
    /// </summary>
    IEnumerator BundleDownload_File(string path, string type, string key, BundleInfo value)
    {
        using (WWW www = WWW.LoadFromCacheOrDownload(path.ToLower(), value.version, value.crc))
        {
            StartLoad(path);
            while (true)
            {
                if (isPreload || isKeyNote)
                {
                    TableCount(type, (www.progress * 0.5f + indextype) / counttype, (currentcount + www.progress) / totalcount);
                }
                else
                {
                    TableCount(type, (www.progress + indextype) / counttype, (currentcount + www.progress) / totalcount);
                }

                yield return null;

                // The loop stops on completion or error, and always after at least one frame.
                if (www.isDone) break;
                if (www.error != null) break;
            }

            // Same timeout and retry rules as WWWLoad. After the final failure nothing is recorded
            // locally, so the entry is queued again on the next launch.
            if (www.error != null)
            {
                if( www.error.ToLower().Contains("timed out") )
                {
                    yield return StartCoroutine(BundleDownload_File(path, type, key, value));
                    yield break;
                }

                if( IsRetry(path) )
                {
                    yield return new WaitForSeconds(0.1f);
                    yield return StartCoroutine(BundleDownload_File(path, type, key, value));
                    yield break;
                }

                Debug.LogError(www.error + value.path + "Loading Failed");
                ErrorPopup.PopupWWW(www.error + "\n", Path.GetFileName(value.path));
                yield break;
            }

            // Records the entry, then writes the whole local table to both the startLoadCRC and
            // fileCRC save files. Saving after every download keeps progress when a session is
            // interrupted, because finished keys then match the server on the next comparison.
            dicLocalCRC[key] = value;
            MobileSaveLoad.writeBinaryToFile<Dictionary<string, BundleInfo>>(BinaryDataDefine.startLoadCRC, dicLocalCRC);
            MobileSaveLoad.writeBinaryToFile<Dictionary<string, BundleInfo>>(BinaryDataDefine.fileCRC, dicLocalCRC);
            currentcount++;

            // Registers every asset in the bundle with MyAssetBundleManager. Example: after 1 of 3
            // assets in a group of 2 at indextype 0, the label shows (0.5 + 0 + 1/3 × 0.5) / 2 ≈
            // 0.33.
            if (isPreload)
            {
                int subcount = 0;

                var assetnames = www.assetBundle.GetAllAssetNames();

                foreach (var assetname in assetnames)
                {
                    ABInfo abinfo = new ABInfo();

                    abinfo.AssetName = Path.GetFileNameWithoutExtension(assetname);
                    abinfo.CRC = value.crc;
                    abinfo.Version = value.version;
                    abinfo.Path = value.path;
                    MyAssetBundleManager.Inst.LoadedAssetbundle(abinfo);
                    subcount++;

                    TableCount(type, (0.5f + indextype + subcount / (float)assetnames.Length * 0.5f) / counttype, currentcount / totalcount);
                    yield return null;
                }

                isPreload = false;
            }
            else if (isKeyNote)
            {
                int subcount = 0;
                MobileSaveLoad.CreatePath("keynote");

                var assetnames = www.assetBundle.GetAllAssetNames();

                foreach (var assetname in assetnames)
                {
                    TextAsset data = www.assetBundle.LoadAsset(assetname) as TextAsset;

                    MobileSaveLoad.writeBinaryToFile("keynote/" + Path.GetFileName(assetname), data.bytes);

                    subcount++;

                    TableCount(type, (0.5f + indextype + subcount / (float)assetnames.Length * 0.5f) / counttype, currentcount / totalcount);
                    yield return null;
                }

                isKeyNote = false;
            }
            else
            {
                // Ordinary bundles register a single ABInfo named after the URL's file name
                // without extension.
                ABInfo abinfo = new ABInfo();
                abinfo.AssetName = Path.GetFileNameWithoutExtension(path);
                abinfo.CRC = value.crc;
                abinfo.Version = value.version;
                abinfo.Path = value.path;
                MyAssetBundleManager.Inst.LoadedAssetbundle(abinfo);
            }

            // Advances the group position, then waits one frame. Unload(false) releases the bundle
            // data but keeps the objects already loaded from it.
            indextype++;
            yield return null;

            www.assetBundle.Unload(false);
            www.Dispose();
        }       
        EndLoad(path);
    }
    /// <summary>
    /// Downloads every grouped entry one after another, since each BundleDownload_File is awaited.
    /// totalcount is summed first so the overall fraction has a fixed denominator.
    /// </summary>
    IEnumerator BundleDownload()
    {
        foreach (var info in dicTypeCRC)
        {
            totalcount += info.Value.Count;
        }

        m_LoginUI.SetTotalCount((int)totalcount);
        foreach (var info in dicTypeCRC)
        {
            counttype = (float)info.Value.Count;
            indextype = 0;
            foreach (var pair in info.Value)
            {
                // Music (tested on the key) and parts, acc, set and facial (tested on the path)
                // are preloaded. Otherwise a key containing "keynote" is saved to disk. The two
                // flags never apply to the same entry.
                if (pair.Key.ToLower().Contains("music") || pair.Value.path.ToLower().Contains("parts")
                    || pair.Value.path.ToLower().Contains("acc") || pair.Value.path.ToLower().Contains("set") || pair.Value.path.ToLower().Contains("facial"))
                {
                    isPreload = true;
                }
                else if (pair.Key.ToLower().Contains("keynote"))
                {
                    isKeyNote = true;
                }

                // The URL is the asset URL plus the entry path, with any leading dataPath + "/../"
                // prefix removed.
                var resourcePath = Server.Inst.AssetURL + "/" + pair.Value.path.Replace(Application.dataPath + "/../", string.Empty);

                // Outside live mode, the default root folder in the URL is replaced with
                // Version.RootPath.
                if( !PlayerInfo.Inst.m_isLive )
                {
                    resourcePath = resourcePath.Replace( BinaryDataDefine.defaultRootPath, Version.RootPath );                    
                }

                yield return StartCoroutine(BundleDownload_File(resourcePath, FindAssetString(pair.Value.path), pair.Key, pair.Value));
            }
        }
    }

    IEnumerator LocalSaveKeyNote(AssetBundle assetBundle)
    {
        int subcount = 0;
        MobileSaveLoad.CreatePath("keynote");

        var assetnames = assetBundle.GetAllAssetNames();

        foreach (var assetname in assetnames)
        {
            TextAsset data = assetBundle.LoadAsset(assetname) as TextAsset;

            MobileSaveLoad.writeBinaryToFile("keynote/" + Path.GetFileName(assetname), data.bytes);

            subcount++;

            yield return null;
        }
    }

    /// <summary>
    /// Checks that every bubble-table song with a keynote has a file for its difficulty, named
    /// keynote/&lt;keynote&gt;_&lt;difficulty string&gt;.bytes. Missing files are only logged, and
    /// InitBundleLoader continues either way.
    /// </summary>
    IEnumerator KeyNoteCheck()
    {
        Dictionary<int, MusicInfo> dicBubbleMusic = BinaryDataReader.MusicInfo_TableBubble;

        bool bNotFound = false;

        foreach (var pair in dicBubbleMusic)
        {
            if (pair.Value.Keynote == string.Empty)
                continue;

            // The difficulty enum is cast to int and used as an index into
            // GameDefine.LevelOfDifficultyString.
            string path = string.Format("keynote/{0}_{1}.bytes", pair.Value.Keynote, GameDefine.LevelOfDifficultyString[(int)pair.Value.Difficulty]);
            if (!MobileSaveLoad.Exists(path))
            {
                Debug.LogError(path + " NotFound!!!!!");
                bNotFound = true;
            }
        }

        yield return null;
    }

    /// <summary>
    /// Opens keynote/&lt;FileName&gt;_&lt;difficulty string&gt;.bytes and returns the same stream
    /// both as the result and through fs. Nothing here closes it.
    /// </summary>
    public FileStream LoadKeynoteFile(string FileName, int _LevelOfDifficulty, out FileStream fs)
    {
        string path = string.Format("keynote/{0}_{1}.bytes", FileName, GameDefine.LevelOfDifficultyString[_LevelOfDifficulty]);

        fs = MobileSaveLoad.readBinaryFromFilestream(path);
        return fs;
    }

    /// <summary>
    /// Resolves an asset to its download details. A name found in dicNormalBundlePath gives
    /// isBundle true, the mapped bundle key, and a URL from that key's path in the local table; the
    /// lookup throws if the key is not there. Otherwise the asset is a single file. Example: path
    /// "/res/(os)/ui/Logo" gives filename "logo", bundlename "logo.unity3d" and URL AssetURL +
    /// "/res/android/fileresource/ui/Logo.unity3d".
    /// </summary>
    public void GetDownloadInfo(ABInfo info, out bool isBundle, out string bundlename, out string bundleURL, out string filename)
    {
        var path = info.Path;

        if( !PlayerInfo.Inst.m_isLive )
        {
            path = path.Replace( BinaryDataDefine.defaultRootPath, Version.RootPath );            
        }

        if (Singleton<BundleDataManager>.Inst.ContainObject(info))
        {
            isBundle = false;

            filename = Path.GetFileName(path).ToLower();
            bundlename = Path.GetFileName(path).ToLower() + ".unity3d";

            string str = string.Empty;
            str = path.Replace("(os)", "android/fileresource");

            bundleURL = Server.Inst.AssetURL + str + ".unity3d";
        }

        // The map is keyed on the lowercase file name of info.Path without its extension; the root
        // swap above does not change the file name.
        filename = Path.GetFileNameWithoutExtension(info.Path).ToLower();

        if (!dicNormalBundlePath.ContainsKey(filename))
        {
            isBundle = false;
            filename = Path.GetFileName(path).ToLower();
            bundlename = Path.GetFileName(path).ToLower() + ".unity3d";

            string str = string.Empty;
            str = path.Replace("(os)", "android/fileresource");

            bundleURL = Server.Inst.AssetURL + str + ".unity3d";
            return;
        }

        isBundle = true;
        filename = Path.GetFileNameWithoutExtension(path).ToLower();
        bundlename = dicNormalBundlePath[filename];
        BundleInfo binfo = dicLocalCRC[bundlename];
        bundleURL = (Server.Inst.AssetURL + "/" + binfo.path);
    }

    /// <summary>
    /// Same resolution as GetDownloadInfo but through dicAnimationBundlePath. Mapped names again
    /// need their bundle key in the local table.
    /// </summary>
    public void GetDownloadAnimationInfo(ABInfo info, out bool isBundle, out string bundlename, out string bundleURL, out string filename)
    {
        var path = info.Path;

        if( !PlayerInfo.Inst.m_isLive )
        {
            path = path.Replace( BinaryDataDefine.defaultRootPath, Version.RootPath );            
        }

        filename = Path.GetFileNameWithoutExtension(info.Path).ToLower();
        if (!dicAnimationBundlePath.ContainsKey(filename))
        {
            isBundle = false;
            filename = Path.GetFileName(path).ToLower();
            bundlename = Path.GetFileName(path).ToLower() + ".unity3d";

            string str = string.Empty;
            str = path.Replace("(os)", "android/fileresource");

            bundleURL = Server.Inst.AssetURL + str + ".unity3d";
            return;
        }

        isBundle = true;
        filename = Path.GetFileNameWithoutExtension(path).ToLower();
        bundlename = dicAnimationBundlePath[filename];
        BundleInfo binfo = dicLocalCRC[bundlename];
        bundleURL = (Server.Inst.AssetURL + "/" + binfo.path);
    }

    /// <summary>
    /// Resolves through the animation map and loads with BundleDataManager's decrypting path. If
    /// the id was cancelled in the meantime, it drops the result. A loaded object that is not an
    /// AnimationClip reaches the callback as null.
    /// </summary>
    public IEnumerator Co_LoadEncryptedAnim(ABInfo info, int unloadID, string name, string targetAssetName, System.Action<AnimationClip, string, int> setAnimFunction)
    {
        bool isBundle = true;
        string filename = string.Empty;
        object loadedobject = null;
        string bundlename;
        string bundleURL;

        GetDownloadAnimationInfo(info, out isBundle, out bundlename, out bundleURL, out filename);

        yield return StartCoroutine(Singleton<BundleDataManager>.Inst.Co_GetDecryptObject(isBundle, info, bundlename, filename, bundleURL, (object obj) =>
        {
            loadedobject = obj;
        }));

        if (m_UnloadID.Contains(unloadID))
        {
            m_UnloadID.Remove(unloadID);
            yield break;
        }

        var clip = loadedobject as AnimationClip;

        setAnimFunction(clip, name, unloadID);
        yield return null;
    }

    /// <summary>
    /// Uses the ordinary name map and the decrypting loader, and honours cancellation by id.
    /// Anything that is not a GameObject reaches the callback as null.
    /// </summary>
    public IEnumerator Co_LoadFaceModel(ABInfo info, int id, string targetAssetName, System.Action<int, GameObject> assetFaceModel)
    {
        bool isBundle = true;
        string filename = string.Empty;
        object loadedobject = null;
        string bundlename;
        string bundleURL;
        
        GetDownloadInfo(info, out isBundle, out bundlename, out bundleURL, out filename);


        yield return StartCoroutine(Singleton<BundleDataManager>.Inst.Co_GetDecryptObject(isBundle, info, bundlename, filename, bundleURL, (object obj) =>
        {
            loadedobject = obj;
        }));

        if (m_UnloadID.Contains(id))
        {
            m_UnloadID.Remove(id);
            yield break;
        }

        assetFaceModel(id, loadedobject as GameObject);
    }

    /// <summary>
    /// Builds the audio URL itself instead of calling GetDownloadInfo. A single file comes from a
    /// fixed music folder under android/fileresource; a packed name comes from the packresource
    /// folder under android. This loader does not decrypt, does not check cancellation, and treats
    /// a null callback as nothing to deliver.
    /// </summary>
    public IEnumerator Co_LoadAudioClip(MusicInfo info, string audioName, string targetAssetName, System.Action<AudioClip, MusicInfo> setAudioFunction)
    {
        bool isBundle = false;
        string filename = Path.GetFileNameWithoutExtension(info.ABInfo.Path).ToLower();
        string bundlename;
        string bundleURL;

        if (!dicNormalBundlePath.ContainsKey(filename))
        {
            filename = Path.GetFileName(info.ABInfo.Path).ToLower();
            bundlename = Path.GetFileName(info.ABInfo.Path).ToLower() + ".unity3d";

            bundleURL = Server.Inst.AssetURL + "/lovebeatm/(os)/music/" + bundlename;
            bundleURL = bundleURL.Replace("(os)", "android/fileresource");

            isBundle = false;
        }
        else
        {
            filename = Path.GetFileNameWithoutExtension(info.ABInfo.Path).ToLower();
            bundlename = dicNormalBundlePath[filename];
            bundleURL = Server.Inst.AssetURL + "/lovebeatm/(os)/packresource/" + bundlename;
            bundleURL = bundleURL.Replace("(os)", "android");
            isBundle = true;
        }

        object loadedobject = null;

        yield return StartCoroutine(Singleton<BundleDataManager>.Inst.Co_GetObject(isBundle, info.ABInfo, bundlename, filename, bundleURL, (object obj) =>
        {
            loadedobject = obj;
        }));

        if (setAudioFunction != null)
        {
            var clip = loadedobject as AudioClip;
            setAudioFunction(clip, info);
        }

        yield return null;
    }

    /// <summary>
    /// Resolves and loads the clip exactly like Co_LoadAudioClip. It then releases it with
    /// UnloadAsset without handing it to anyone.
    /// </summary>
    public IEnumerator Co_LoadAudioClip_NoPlay(MusicInfo info, string audioName, string targetAssetName)
    {
        bool isBundle = false;
        string filename = Path.GetFileNameWithoutExtension(info.ABInfo.Path).ToLower();
        string bundlename;
        string bundleURL;

        if (!dicNormalBundlePath.ContainsKey(filename))
        {
            filename = Path.GetFileName(info.ABInfo.Path).ToLower();
            bundlename = Path.GetFileName(info.ABInfo.Path).ToLower() + ".unity3d";

            bundleURL = Server.Inst.AssetURL + "/lovebeatm/(os)/music/" + bundlename;
            bundleURL = bundleURL.Replace("(os)", "android/fileresource");

            isBundle = false;
        }
        else
        {
            filename = Path.GetFileNameWithoutExtension(info.ABInfo.Path).ToLower();
            bundlename = dicNormalBundlePath[filename];
            bundleURL = Server.Inst.AssetURL + "/lovebeatm/(os)/packresource/" + bundlename;
            bundleURL = bundleURL.Replace("(os)", "android");
            isBundle = true;
        }

        object loadedobject = null;

        yield return StartCoroutine(Singleton<BundleDataManager>.Inst.Co_GetObject(isBundle, info.ABInfo, bundlename, filename, bundleURL, (object obj) =>
        {
            loadedobject = obj;
        }));

        UnloadAsset(info.ABInfo);

        yield return null;
    }

    /// <summary>
    /// Loads a texture without decryption and passes it with its index, unless the id was cancelled
    /// first.
    /// </summary>
    public IEnumerator Co_LoadBalloon(ABInfo info, int id, int index, string targetAssetName, System.Action<int, int, Texture> setBalloon)
    {
        bool isBundle = true;
        string filename = string.Empty;
        object loadedobject = null;
        string bundlename;
        string bundleURL;

        GetDownloadInfo(info, out isBundle, out bundlename, out bundleURL, out filename);

        yield return StartCoroutine(Singleton<BundleDataManager>.Inst.Co_GetObject(isBundle, info, bundlename, filename, bundleURL, (object obj) =>
        {
            loadedobject = obj;
        }));


        if (m_UnloadID.Contains(id))
        {
            m_UnloadID.Remove(id);
            yield break;
        }

        setBalloon(id, index, loadedobject as Texture);
        yield return null;
    }

    /// <summary>
    /// Instantiates a copy of the loaded prefab and names it after the prefab, so Unity's "(Clone)"
    /// suffix is dropped. It then passes the copy on. A cancelled id returns before anything is
    /// instantiated.
    /// </summary>
    public IEnumerator Co_LoadCache(ABInfo info, string targetAssetName, int id, System.Action<GameObject, int> setObjectFunction)
    {
        bool isBundle = true;
        string filename = string.Empty;
        object loadedobject = null;
        string bundlename;
        string bundleURL;

        GetDownloadInfo(info, out isBundle, out bundlename, out bundleURL, out filename);

        yield return StartCoroutine(Singleton<BundleDataManager>.Inst.Co_GetObject(isBundle, info, bundlename, filename, bundleURL, (object obj) =>
        {
            loadedobject = obj;
        }));


        if (m_UnloadID.Contains(id))
        {
            m_UnloadID.Remove(id);
            yield break;
        }

        GameObject gobj = Instantiate(loadedobject as GameObject);
        gobj.name = (loadedobject as GameObject).name;

        FindEditorShader(gobj);

        setObjectFunction(gobj, id);
    }

    /// <summary>
    /// Decrypting version of Co_LoadCache; the instance is named after the resolved file name
    /// rather than the prefab's name.
    /// </summary>
    public IEnumerator Co_LoadEncryptedCache(ABInfo info, string targetAssetName, int unloadID, System.Action<GameObject, int> setObjectFunction)
    {
        bool isBundle = true;
        string filename = string.Empty;
        object loadedobject = null;
        string bundlename;
        string bundleURL;

        GetDownloadInfo(info, out isBundle, out bundlename, out bundleURL, out filename);

        yield return StartCoroutine(Singleton<BundleDataManager>.Inst.Co_GetDecryptObject(isBundle, info, bundlename, filename, bundleURL, (object obj) =>
        {
            loadedobject = obj;
        }));

        if (m_UnloadID.Contains(unloadID))
        {
            m_UnloadID.Remove(unloadID);
            yield break;
        }

        GameObject gobj = Instantiate(loadedobject as GameObject);
        gobj.name = filename;
        FindEditorShader(gobj);

        setObjectFunction(gobj, unloadID);

        yield return null;
    }

    /// <summary>
    /// Facial paths use the plain loader and all other parts use the decrypting one. The loaded
    /// object is not passed anywhere; the coroutine only drives the load.
    /// </summary>
    public IEnumerator Co_LoadPartsItem(ABInfo info)
    {
        bool isBundle = true;
        string filename = string.Empty;
        object loadedobject = null;
        string bundlename;
        string bundleURL;

        GetDownloadInfo(info, out isBundle, out bundlename, out bundleURL, out filename);


        if (info.Path.Contains("/facial/"))
        {
            yield return StartCoroutine(Singleton<BundleDataManager>.Inst.Co_GetObject(isBundle, info, bundlename, filename, bundleURL, (object obj) =>
                {
                    loadedobject = obj;
                }));
        }
        else
        {
            yield return StartCoroutine(Singleton<BundleDataManager>.Inst.Co_GetDecryptObject(isBundle, info, bundlename, filename, bundleURL, (object obj) =>
                {
                    loadedobject = obj;
                }));
        }

        yield return null;
    }

    /// <summary>
    /// Renames the loaded texture to the resolved file name before handing it over together with
    /// the caller's material and object name.
    /// </summary>
    public IEnumerator Co_LoadSharedTexture(ABInfo info, string targetAssetName, int id, Material mat, string objectName, System.Action<Material, Texture, int, string> AssetSharedTexture)
    {
        bool isBundle = true;
        string filename = string.Empty;
        object loadedobject = null;
        string bundlename;
        string bundleURL;

        GetDownloadInfo(info, out isBundle, out bundlename, out bundleURL, out filename);

        yield return StartCoroutine(Singleton<BundleDataManager>.Inst.Co_GetObject(isBundle, info, bundlename, filename, bundleURL, (object obj) =>
        {
            loadedobject = obj;
        }));

        if (m_UnloadID.Contains(id))
        {
            m_UnloadID.Remove(id);
            yield break;
        }

        (loadedobject as Texture).name = filename;
        AssetSharedTexture(mat, loadedobject as Texture, id, objectName);
    }

    /// <summary>
    /// Assigns the texture straight to the UITexture and reports true. There is no cancellation
    /// check, so this always completes.
    /// </summary>
    public IEnumerator Co_LoadTexture(ABInfo info, string targetAssetName, System.Action<bool> endFunction, UITexture uiTexture)
    {
        bool isBundle = true;
        string filename = string.Empty;
        object loadedobject = null;
        string bundlename;
        string bundleURL;

        GetDownloadInfo(info, out isBundle, out bundlename, out bundleURL, out filename);

        yield return StartCoroutine(Singleton<BundleDataManager>.Inst.Co_GetObject(isBundle, info, bundlename, filename, bundleURL, (object obj) =>
        {
            loadedobject = obj;
        }));

        uiTexture.mainTexture = loadedobject as Texture;

        endFunction(true);
    }

    /// <summary>
    /// Simplest texture load: no cancellation check, and a non-Texture result is passed as null.
    /// </summary>
    public IEnumerator Co_LoadTexture(ABInfo info, string targetAssetName, System.Action<Texture> setTexture)
    {
        bool isBundle = true;
        string filename = string.Empty;
        object loadedobject = null;
        string bundlename;
        string bundleURL;

        GetDownloadInfo(info, out isBundle, out bundlename, out bundleURL, out filename);

        yield return StartCoroutine(Singleton<BundleDataManager>.Inst.Co_GetObject(isBundle, info, bundlename, filename, bundleURL, (object obj) =>
        {
            loadedobject = obj;
        }));

        Texture tex = loadedobject as Texture;
        setTexture(tex);
    }
    /// <summary>
    /// Passes the texture with the caller's name and id unless that id was cancelled.
    /// </summary>
    public IEnumerator Co_LoadTexture(ABInfo info, string textureName, string targetAssetName, int id, System.Action<Texture, string, int> setTextureFunction)
    {
        bool isBundle = true;
        string filename = string.Empty;
        object loadedobject = null;
        string bundlename;
        string bundleURL;

        GetDownloadInfo(info, out isBundle, out bundlename, out bundleURL, out filename);

        yield return StartCoroutine(Singleton<BundleDataManager>.Inst.Co_GetObject(isBundle, info, bundlename, filename, bundleURL, (object obj) =>
        {
            loadedobject = obj;
        }));

        if (m_UnloadID.Contains(id))
        {
            m_UnloadID.Remove(id);
            yield break;
        }

        Texture tex = loadedobject as Texture;
        setTextureFunction(tex, textureName, id);

        yield return null;
    }

    /// <summary>
    /// Renames the texture by stripping "_icon" from the given name, so "hat_icon" becomes "hat".
    /// The callback still receives the unstripped name.
    /// </summary>
    public IEnumerator Co_LoadTexture(ABInfo info, string textureName, string targetAssetName, int id, System.Action<Texture, string> setTextureFunction)
    {
        bool isBundle = true;
        string filename = string.Empty;
        object loadedobject = null;
        string bundlename;
        string bundleURL;

        GetDownloadInfo(info, out isBundle, out bundlename, out bundleURL, out filename);

        yield return StartCoroutine(Singleton<BundleDataManager>.Inst.Co_GetObject(isBundle, info, bundlename, filename, bundleURL, (object obj) =>
        {
            loadedobject = obj;
        }));

        if (m_UnloadID.Contains(id))
        {
            m_UnloadID.Remove(id);
            yield break;
        }

        Texture tex = loadedobject as Texture;
        tex.name = textureName.Replace("_icon", string.Empty);
        setTextureFunction(tex, textureName);

        yield return null;
    }

    private IEnumerator Co_PreLoad(ABInfo Info)
    {
        yield return null;
    }
    void FindEditorShader(GameObject gobj)
    {
    }

    /// <summary>
    /// Reports whether the asset is already in Unity's cache. It tries the animation resolution
    /// first and then the ordinary one. Each attempt takes the version from the local bundle table
    /// for packed bundles or the server file table for single files. A version of -1 means unknown
    /// and counts as not cached.
    /// </summary>
    public bool IsDownLoadedCheck(ABInfo info)
    {
        bool isBundle;
        string bundlename;
        string bundleURL;
        string filename;

        GetDownloadAnimationInfo(info, out isBundle, out bundlename, out bundleURL, out filename);
        uint crc;
        int version;

        GetBundleCrc(isBundle, bundlename, out crc, out version );
        
        if( version != -1 && Caching.IsVersionCached(bundleURL, version) )
        {
            return true;
        }

        GetDownloadInfo(info, out isBundle, out bundlename, out bundleURL, out filename);

        GetBundleCrc(isBundle,bundlename, out crc, out version);
        if( version != -1 && Caching.IsVersionCached(bundleURL, version) )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Seeds the budget only on the first attempt, so recursive retries keep counting down instead
    /// of starting over.
    /// </summary>
    private void StartLoad(string resourceURL)
    {
        if (!dicLoadingRetryCounter.ContainsKey(resourceURL))
        {
            dicLoadingRetryCounter[resourceURL] = defLoadRetryCount;
        }
    }

    /// <summary>
    /// Decrements before testing, so a fresh budget of 5 allows four retries. StartLoad must have
    /// run for this URL first, or the indexer throws.
    /// </summary>
    private bool IsRetry(string resourceURL)
    {
        dicLoadingRetryCounter[resourceURL] -= 1;
        if (0 < dicLoadingRetryCounter[resourceURL])
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Removing the entry resets the budget for that URL's next load.
    /// </summary>
    private void EndLoad(string resourceURL)
    {
        dicLoadingRetryCounter.Remove(resourceURL);
    }
}
