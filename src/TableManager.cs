/*
 * Keeps the game's data tables on one Unity object. It learns from a server version list which
 * tables changed, then loads each table by decrypting its saved copy or by downloading it and
 * saving it encrypted under the app's persistent data folder. ReadUpdateTable must finish before
 * ReadTable, because the version entries decide whether to reload and supply each file's password.
 * Loading runs in coroutines that share m_Str, m_Path, m_SavePath, m_Type and m_Password, all set
 * by SetType, so only one table load may run at a time. m_isUpdate, read through Updating, tells
 * callers when a load has finished.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Registers itself as Inst in Awake and runs all its coroutines on this object, so deactivating or
/// destroying its GameObject stops any table load in progress.
/// </summary>
public class TableManager: MonoBehaviour
{
    /// <summary>
    /// Set only by Awake, so Inst is null before this component's Awake has run; if two instances
    /// exist, the one that woke last is the one returned.
    /// </summary>
    static private TableManager m_Inst;

    /// <summary>
    /// Version record per table: ReadUpdateTable fills UpdateVersion and EncryptPassword from the
    /// server list, then CurrentVersion and IsUpdateComplete from the saved list. ReadTable uses it
    /// to choose between the saved copy and a fresh download and to pick each file's password, and
    /// WriteUpdateTable saves it.
    /// </summary>
    public Dictionary<TableType, UpdateDate> m_UpdateTableVersion = new Dictionary<TableType, UpdateDate>();
    /// <summary>
    /// Entries registered by Co_ItemAniTable, keyed by TableName exactly as the server list gives
    /// it; GetItemAniTable finds each entry's saved file and password here.
    /// </summary>
    public Dictionary<string, ItemAnimationTable> m_ItemAnimation = new Dictionary<string, ItemAnimationTable>();
    /// <summary>
    /// Filled by Co_RareAniTable with lowercased TableName keys, while the comparison with the
    /// saved list uses the keys as sent, so lookups here must use the lowercased name.
    /// </summary>
    public Dictionary<string, RareAnimationTable> m_RareAnimation = new Dictionary<string, RareAnimationTable>();

    /// <summary>
    /// 키노트 다운용 임시 정보담을 리스트
    /// </summary>
    public List<KeynoteDataObj> m_keynoteDataList = new List<KeynoteDataObj>();
    /// <summary>
    /// Keyed by the lowercased keynote file name and rebuilt together with m_keynoteDataList by
    /// Co_KeynoteTable; Co_KeynoteFiles skips any data entry whose name is not a key here, and the
    /// ABInfo passed to its callback comes from here.
    /// </summary>
    public Dictionary<string, ABInfo> m_keynoteABInfoList = new Dictionary<string, ABInfo>();
    /// <summary>
    /// Keynote entries already fetched by Co_KeynoteFiles; a rerun skips them, and
    /// GetKeynoteDataCount subtracts their count.
    /// </summary>
    private List<KeynoteDataObj> m_downloadedKeynotes = new List<KeynoteDataObj>();

    /// <summary>
    /// Shared text buffer: holds whatever Co_Load, Co_LoadAndSave, Co_KeynoteTable or the list
    /// coroutines last read or downloaded. WriteTable encrypts and saves exactly this text, so it
    /// must still hold the current table when WriteTable runs; SetType empties it.
    /// </summary>
    private string m_Str;

    /// <summary>
    /// Handshake between Co_Load and the loaders: a loader sets it true, starts Co_Load and waits
    /// each frame. Co_Load sets it false only after m_Str is filled, and not on a network error,
    /// where its retry takes over the job.
    /// </summary>
    private bool m_isLoad;

    /// <summary>
    /// Busy flag behind Updating: set when a load starts and cleared by WriteTable,
    /// WriteFaceABTable or a loader's own finishing step once the table is ready.
    /// </summary>
    private bool m_isUpdate;

    /// <summary>
    /// These table fields hold references taken from BinaryDataReader or parsed by XmlIO; each
    /// stays null until SetTableManagerData or its loader runs, and GetABInfoDic and the lookups
    /// below use them without null checks.
    /// </summary>
    public Dictionary<int,PartsInfo> m_PartsTable;
    public Dictionary<int,AccessoryInfo> m_AccTable;
    public Dictionary<int,SetInfo> m_SetTable;
    /// <summary>
    /// Maps a face key to one or more face bundles; a single-element array is a plain face, and
    /// longer arrays carry either premium or facial textures, as WriteFaceABTable shows when it
    /// saves them.
    /// </summary>
    public Dictionary<string, ABInfo_Face[]> m_FaceTable;
    public Dictionary<int, GeneralInfo> m_GeneralTable;
    public Dictionary<int, CoupleInfo> m_CoupleTable;
    /// <summary>
    /// The notice texture lists are arrays, not dictionaries, so GetABInfoDic removes duplicate
    /// AssetNames itself.
    /// </summary>
    public ABInfo[] m_NoticeLarge;
    public ABInfo[] m_NoticeSmall;
    public Dictionary<int, ABInfo> m_TextureTable;
    public Dictionary<string, ABInfo> m_UITable;
    public Dictionary<string, ABInfo> m_ParticleTable;
    public Dictionary<string, ABInfo> m_DanceABTable;
    public Dictionary<string, ABInfo> m_CouplePoseABTable;
    public Dictionary<string, ABInfo> m_EmotionTable;
    public Dictionary<string, ABInfo> m_CharAni;
    public Dictionary<string, MusicBaseInfo> m_MusicBase;
    public Dictionary<int, STAGEINFO> m_StageTable;
    public Dictionary<GAMEMODE, MODEINFO> m_ModeTable;
    public Dictionary<int, IQTOERINFO> m_IQTowerTable;
    public Dictionary<int, QUIZDATA> m_QuizTable;
    public Dictionary<int, IQTOWER_REWARD_DATA> m_IQTowerRewardTable;
    public Dictionary<int, QUIZ_CHANCE_DATA> m_QuizChanceTable;
    public Dictionary<int, QUIZ_REWARD_DATA> m_QuizRewardTable;
    public Dictionary<int, WR_INFO> m_WaittingRoomTable;
    public Dictionary<string, ABInfo> m_SharedTextureTable;
    public Dictionary<int, BalloonInfo> m_BalloonTable;
    public Dictionary<int, GroupAniInfo> m_GroupAniTable;
    public Dictionary<string, ABInfo> m_FaceModelTable;
    /// <summary>
    /// Private; read only through GetBroochABInfo, which falls back to one fixed id.
    /// </summary>
    private Dictionary<int, ABInfo> m_BroochTable;
    public Dictionary<int, ProfileItemInfo> m_ProfileItemInfo;
    public Dictionary<int, FamProfileItemInfo> m_FamProfileItemInfo;

    public static TableManager Inst
    {
        get { return m_Inst; }
    }

    /// <summary>
    /// Points each table field at the tables BinaryDataReader currently holds, without downloading
    /// anything. The dance, pose, emotion, character animation, face model, group animation and
    /// profile item tables are not set here and come only from their own coroutines.
    /// </summary>
    public void SetTableManagerData()
    {
        m_PartsTable = BinaryDataReader.PartsInfo;
        m_AccTable = BinaryDataReader.AccInfos;
        m_SetTable = BinaryDataReader.SetInfos;
        m_FaceTable = BinaryDataReader.FaceInfos;
        m_GeneralTable = BinaryDataReader.GeneralInfos;
        m_CoupleTable = BinaryDataReader.CoupleInfos;
        m_NoticeLarge = BinaryDataReader.NoticeLarge;
        m_NoticeSmall = BinaryDataReader.NoticeSmall;
        m_UITable = BinaryDataReader.UITable;
        m_ParticleTable = BinaryDataReader.ParticleTable;
        m_MusicBase = BinaryDataReader.MusicListTable_Base;
        m_StageTable = BinaryDataReader.StageinfoTable;
        m_WaittingRoomTable = BinaryDataReader.WaitingRoomInfo; ;
        m_SharedTextureTable = BinaryDataReader.SharedTextureInfo;
        m_BalloonTable = BinaryDataReader.BalloonTable;
        m_TextureTable = BinaryDataReader.TextureTable;
        // The statement after this rebuilds m_ModeTable in ascending Sorting order, so callers
        // that enumerate it, such as the ModeInfo case of GetABInfoDic, see modes in that order;
        // this relies on a freshly built Dictionary enumerating in insertion order. OrderBy is
        // stable, so equal Sorting values keep their previous relative order.
        m_ModeTable = BinaryDataReader.ModeTable;
        /// <summary>
        /// 정렬
        /// </summary>
        m_ModeTable = m_ModeTable.OrderBy(x => x.Value.Sorting).ToDictionary(x => x.Key , x => x.Value);
        m_BroochTable=BinaryDataReader.BroochTable;
        /// <summary>
        /// DJ대회
        /// </summary>
        m_IQTowerRewardTable = BinaryDataReader.IQTowerRewardInfo;
        // The quiz tables taken here are the same fields QuizTableLoadAll fills through XmlIO;
        // whichever runs last decides their content.
        m_IQTowerTable = BinaryDataReader.IQTowerInfo;
        m_QuizTable = BinaryDataReader.QuizInfo;
        m_QuizRewardTable=BinaryDataReader.QuizRewardInfo;
        m_QuizChanceTable=BinaryDataReader.QuizChanceInfo;
    }
 
    /// <summary>
    /// Counts keynote files still to fetch: listed names minus files already downloaded. Example:
    /// 12 names listed and 5 fetched gives 7, and 0 once every listed file is fetched.
    /// </summary>
    public int GetKeynoteDataCount
    {
        get { return m_keynoteABInfoList.Count - m_downloadedKeynotes.Count; }
    }
    
    /// <summary>
    /// Server URL, save path and type of the table being loaded now. SetType sets all three and
    /// WriteTable resets the last two; the coroutines read them after yielding, so a second load
    /// started meanwhile would redirect the first.
    /// </summary>
    private string m_Path;
    private string m_SavePath;
    private TableType m_Type;
    /// <summary>
    /// True while a table load or save is running; callers poll it to know when the requested table
    /// is ready.
    /// </summary>
    public bool Updating { get { return m_isUpdate; } }

    /// <summary>
    /// Registers this component as Inst when Unity wakes it, which for scene objects is before any
    /// Start runs, so other objects can reach it from their Start.
    /// </summary>
    void Awake()
    {
        m_Inst = this;
    }

    /// <summary>
    /// Loads one table, choosing the source from the version list: a type recorded with
    /// IsUpdateComplete is read from its saved copy, and any other type, including one the list
    /// does not know, is downloaded. Example: UpdateVersion 7 with CurrentVersion 6 makes
    /// IsUpdateComplete false, so the table is downloaded and saved again.
    /// </summary>
    public void ReadTable(TableType _type)
    {
        // Raised before dispatch so that Updating is already true when this returns, even though
        // the load itself runs later in a coroutine.
        m_isUpdate = true;

        if (m_UpdateTableVersion.ContainsKey(_type) && m_UpdateTableVersion[_type].IsUpdateComplete)
        {
            ReadTable(_type, false);
        }
        else
        {
            ReadTable(_type, true);
        }
    }

    /// <summary>
    /// Starts the version-list refresh. It must finish, with Updating false, before ReadTable,
    /// because ReadTable's choice between saved and downloaded copies and its passwords come from
    /// the list it builds. With _reLoad true the saved list is not read, so this pass sets no
    /// table's IsUpdateComplete.
    /// </summary>
    public void ReadUpdateTable(bool _reLoad)
    {
        m_isUpdate = true;

        StartCoroutine(Co_LoadUpdateTable(_reLoad));
    }

    /// <summary>
    /// Returns the shared texture entry for a file name, or null when the name is not in the table;
    /// m_SharedTextureTable must have been loaded first.
    /// </summary>
    public ABInfo GetSharedTextureABInfo(string _fileName)
    {
        if (m_SharedTextureTable.ContainsKey(_fileName))
        {
            return m_SharedTextureTable[_fileName];
        }
        return null;
    }

    /// <summary>
    /// Looks up a mode's info; an unknown mode is logged and yields null, so callers must handle
    /// null.
    /// </summary>
    public MODEINFO GetModeInfo(GAMEMODE _mode)
    {
        // A mode value of 0 is looked up as INDIVIDUAL_BUBBLE.
        if (_mode == 0)
        {
            _mode = GAMEMODE.INDIVIDUAL_BUBBLE;
        }

        if (m_ModeTable.ContainsKey(_mode))
        {
            return m_ModeTable[_mode];
        }

        DEBUG.Log("GetModeInfo 정보가 없습니다." + _mode);
        return null;
    }

    /// <summary>
    /// Password for the table being loaded or saved; writeStringToFile and Co_Load both use it, so
    /// it must belong to the same table as m_SavePath whenever they run.
    /// </summary>
    private string m_Password;
    /// <summary>
    /// Dispatches a table type to its loader after SetType has pointed the shared path, save-path
    /// and password fields at that type. Each loader coroutine reads the saved copy when _reLoad is
    /// false and the file exists, otherwise the server copy, and saves what it downloaded only when
    /// _reLoad is true.
    /// </summary>
    public void ReadTable(TableType _type, bool _reLoad)
    {
        SetType(_type);

        if (m_UpdateTableVersion.ContainsKey(_type))
        {
            m_Password = m_UpdateTableVersion[_type].EncryptPassword;
        }
        else
        {
            // Logged for a type absent from the version list, which then gets an empty password.
            DEBUG.Log("업데이트 테이블에 없는 타입");
            m_Password = string.Empty;
        }
        
        switch (_type)
        {
            // The version list itself is handled by Co_LoadUpdateTable, so asking for it here only
            // clears the busy flag.
            case TableType.UpdateTable:
                m_isUpdate = false;
                break;
            case TableType.DanceABTable:
                StartCoroutine(Co_DanceTable(_reLoad));
                break;
            case TableType.EmotionAnimationTable:
                StartCoroutine(Co_EmotionAni(_reLoad));
                break;
            case TableType.AniTable:
                StartCoroutine(Co_AniTable(_reLoad));
                break;
            case TableType.UITable:
                StartCoroutine(Co_UITable(_reLoad));
                break;
            case TableType.WaitingroomTable:
                StartCoroutine(Co_WaitingroomTable(_reLoad));
                break;
            case TableType.BalloonTable:
                StartCoroutine(Co_BalloonTable(_reLoad));
                break;
            case TableType.ItemAnimationTable:
                StartCoroutine(Co_ItemAniTable(_reLoad));
                break;
            case TableType.SharedTexture:
                StartCoroutine(Co_SharedTextureTable(_reLoad));
                break;
            case TableType.TextureTable:
                StartCoroutine(Co_TextureTable(_reLoad));
                break;
            case TableType.CoupleTable:
                StartCoroutine(Co_LoadItemTable_Couple(_reLoad));
                break;
            case TableType.CouplePoseTable:
                StartCoroutine(Co_CouplePoseTable(_reLoad));
                break;
            case TableType.ParticleTable:
                StartCoroutine(Co_ParticleTable(_reLoad));
                break;
            case TableType.groupanitable:
                StartCoroutine(Co_GroupAniTable(_reLoad));
                break;
            case TableType.FaceModelTable:
                StartCoroutine(Co_FaceModelTable(_reLoad));
                break;
            case TableType.MusicListTable_Base:
                StartCoroutine(Co_MusicListTable_Base(_reLoad));
                break;
            case TableType.StageTable:
                StartCoroutine(Co_StageTable(_reLoad));
                break;
            case TableType.ModeInfo:
                StartCoroutine(Co_ModeInfoTable(_reLoad));
                break;
            // The bubble music list is the keynote index: Co_KeynoteTable saves it and builds the
            // keynote lists, and DownloadKeynoteFiles fetches the files afterwards.
            case TableType.MusicListTable_Bubble:
                StartCoroutine(Co_KeynoteTable(_reLoad));
                break;
            case TableType.LBM_ItemTable:
                {
                    StartCoroutine(Co_LoadItemTable_Parts(_reLoad));
                }
                break;
            case TableType.LBM_ItemTable_Acc:
                {
                    StartCoroutine(Co_LoadItemTable_Acc(_reLoad));
                }
                break;
            case TableType.LBM_ItemTable_Set:
                {
                    StartCoroutine(Co_LoadItemTable_Set(_reLoad));
                }
                break;
            // Face entries have no loader of their own: Co_LoadItemTable_Parts takes m_FaceTable
            // together with the parts table and saves the face file, so this case only clears the
            // busy flag.
            case TableType.LBM_ItemTable_Face:
                {
                    m_isUpdate = false;
                }
                break;
            case TableType.LBM_GeneralItemTable:
                {
                    StartCoroutine(Co_LoadItemTable_General(_reLoad));
                }
                break;
            case TableType.RareAniTable:
                StartCoroutine(Co_RareAniTable(_reLoad));
                break;
            case TableType.BroochTable:
                StartCoroutine(Co_BroochTable(_reLoad));
                break;
            case TableType.Notice_LargeTextureTable:
                StartCoroutine(Co_Notice_LargeTexture(_reLoad));
                break;
            case TableType.Notice_SmallTextureTable:
                StartCoroutine(Co_Notice_SmallTexture(_reLoad));
                break;
            // Types without a dedicated loader are only cached: on reload the raw text is
            // downloaded and saved encrypted, otherwise the saved copy is left for GetTableStr to
            // decrypt on demand.
            default:
                if (_reLoad)
                {
                    StartCoroutine(Co_LoadAndSave());
                }
                else
                {
                    m_isUpdate = false;
                }
                break;
        }
    }

    /// <summary>
    /// Encrypts m_Str with m_Password into the save file of _type, overwriting it, then clears the
    /// busy flag. It also sets m_Type and m_SavePath, so code after it, as in
    /// Co_LoadItemTable_Parts, must reassign them before saving anything else.
    /// </summary>
    private void WriteTable(TableType _type)
    {
        m_Type = _type;
        m_SavePath = GetSavePath(_type);

        writeStringToFile(m_Str, m_SavePath);

        m_isUpdate = false;
    }

    /// <summary>
    /// Saves one animation file encrypted with that file's own password rather than m_Password;
    /// FileMode.Create truncates any existing file. Both Co_ItemAniTable and Co_RareAniTable use
    /// it.
    /// </summary>
    private void WriteTable_ItemAni(string data, string _path, string Encrypt)
    {
        FileStream write = new FileStream(_path, FileMode.Create, FileAccess.Write);
        StreamWriter w = new StreamWriter(write);
        string temp_data = EncryptString(data, Encrypt);
        w.Write(temp_data);
        w.Close();
        write.Close();
    }

    /// <summary>
    /// Saves the version list as plain XML with each table's UpdateVersion as its version, so on
    /// the next start every listed table counts as current. Calling it before a table's new copy is
    /// saved means that table is read from the old saved file next time. The busy flag is raised
    /// and lowered within this one synchronous call.
    /// </summary>
    public void WriteUpdateTable()
    {
        m_isUpdate = true;
        m_SavePath = GetSavePath(TableType.UpdateTable);
        WriteUpdateTable(m_UpdateTableVersion, m_SavePath);
        m_isUpdate = false;
    }

    /// <summary>
    /// Builds the asset-bundle list for one table type, keyed by AssetName, keeping the first entry
    /// of any duplicate name. Item, couple, profile and music tables add entries marked for preload
    /// plus entries whose asset name is already a key of _currentVer; the other tables add every
    /// entry that has bundle info. The table for _type must already be loaded, and FaceModelTable
    /// or a type without a case gives an empty result.
    /// </summary>
    public Dictionary<string, ABInfo> GetABInfoDic(TableType _type, Dictionary<string,ABInfo> _currentVer)
    {
        Dictionary<string,ABInfo> tempAskDownList=new Dictionary<string, ABInfo>();

        switch (_type)
        {
            // The asset-only tables (dance, pose, emotion, texture, UI, character animation,
            // particle, shared texture) list every non-null entry.
            case TableType.DanceABTable:
                {
                    var value = m_DanceABTable.Values.GetEnumerator();
                    while (value.MoveNext())
                    {
                        if (value.Current != null && !tempAskDownList.ContainsKey(value.Current.AssetName))
                        {
                            tempAskDownList.Add(value.Current.AssetName,value.Current);
                        }
                    }
                }
                break;
            case TableType.CouplePoseTable:
                {
                    var value = m_CouplePoseABTable.Values.GetEnumerator();
                    while (value.MoveNext())
                    {
                        if (value.Current != null && !tempAskDownList.ContainsKey(value.Current.AssetName))
                        {
                            tempAskDownList.Add(value.Current.AssetName, value.Current);
                        }
                    }
                }
                break;
            case TableType.EmotionAnimationTable:
                {
                    var value = m_EmotionTable.Values.GetEnumerator();
                    while (value.MoveNext())
                    {
                        if (value.Current != null && !tempAskDownList.ContainsKey(value.Current.AssetName))
                        {
                            tempAskDownList.Add(value.Current.AssetName, value.Current);
                        }
                    }
                }
                break;
            case TableType.LBM_ItemTable:
                {
                    // Example: parts A (preload), B (not preload, asset in _currentVer) and C
                    // (neither) give a list of A and B. Face parts are skipped in both branches;
                    // face bundles come from the LBM_ItemTable_Face case instead.
                    var value = m_PartsTable.Values.GetEnumerator();
                    while (value.MoveNext())
                    {
                        if (value.Current.ABInfo != null && value.Current.IsPreLoad)
                        {
                            if(value.Current.Type==PARTS_TYPE.PART_FACE)
                                continue;
                            if (!tempAskDownList.ContainsKey(value.Current.ABInfo.AssetName))
                            {
                                tempAskDownList.Add(value.Current.ABInfo.AssetName, value.Current.ABInfo);
                            }
                        }
                        else if (value.Current.ABInfo != null && _currentVer.ContainsKey(value.Current.ABInfo.AssetName))
                        {
                            if (value.Current.Type == PARTS_TYPE.PART_FACE)
                                continue;
                            if (!tempAskDownList.ContainsKey(value.Current.ABInfo.AssetName))
                            {
                                tempAskDownList.Add(value.Current.ABInfo.AssetName, value.Current.ABInfo);
                            }
                        }
                    }
                }
                break;
            case TableType.LBM_ItemTable_Acc:
                {
                    var value = m_AccTable.Values.GetEnumerator();
                    while (value.MoveNext())
                    {
                        if (value.Current.ABInfo != null && value.Current.IsPreLoad)
                        {
                            if (!tempAskDownList.ContainsKey(value.Current.ABInfo.AssetName))
                            {
                                tempAskDownList.Add(value.Current.ABInfo.AssetName, value.Current.ABInfo);
                            }
                        }
                        else if (value.Current.ABInfo != null && _currentVer.ContainsKey(value.Current.ABInfo.AssetName))
                        {
                            if (!tempAskDownList.ContainsKey(value.Current.ABInfo.AssetName))
                            {
                                tempAskDownList.Add(value.Current.ABInfo.AssetName, value.Current.ABInfo);
                            }
                        }
                    }
                }
                break;
            // Only Skin and Background couple items are listed, under the same
            // preload-or-_currentVer rule as the other item tables.
            case TableType.CoupleTable:
                {
                    var value=m_CoupleTable.Values.GetEnumerator();
                    while (value.MoveNext())
                    {
                        if (value.Current.ABInfo != null && value.Current.IsPreLoad)
                        {
                            if (!tempAskDownList.ContainsKey(value.Current.ABInfo.AssetName))
                            {
                                if(value.Current.Type==COUPLE_TYPE.Skin || value.Current.Type==COUPLE_TYPE.Background)
                                    tempAskDownList.Add(value.Current.ABInfo.AssetName,value.Current.ABInfo);
                            }
                        }
                        else if (value.Current.ABInfo != null && _currentVer.ContainsKey(value.Current.ABInfo.AssetName))
                        {
                            if (!tempAskDownList.ContainsKey(value.Current.ABInfo.AssetName))
                            {
                                if (value.Current.Type == COUPLE_TYPE.Skin || value.Current.Type == COUPLE_TYPE.Background)
                                    tempAskDownList.Add(value.Current.ABInfo.AssetName, value.Current.ABInfo);
                            }
                        }
                    }
                }
                break;
            case TableType.LBM_ItemTable_Set:
                {
                    var value = m_SetTable.Values.GetEnumerator();
                    while (value.MoveNext())
                    {
                        if (value.Current.ABInfo != null && value.Current.IsPreLoad)
                        {
                            if (!tempAskDownList.ContainsKey(value.Current.ABInfo.AssetName))
                            {
                                tempAskDownList.Add(value.Current.ABInfo.AssetName, value.Current.ABInfo);
                            }
                        }
                        else if (value.Current.ABInfo != null && _currentVer.ContainsKey(value.Current.ABInfo.AssetName))
                        {
                            if (!tempAskDownList.ContainsKey(value.Current.ABInfo.AssetName))
                            {
                                tempAskDownList.Add(value.Current.ABInfo.AssetName, value.Current.ABInfo);
                            }
                        }
                    }
                }
                break;
            // Walks every bundle in every face array and keeps only those marked IsPreLoad,
            // without consulting _currentVer; a null array or element throws here.
            case TableType.LBM_ItemTable_Face:
                {
                    var value=m_FaceTable.GetEnumerator();
                    while (value.MoveNext())
                    {
                        var ABInfo=value.Current.Value;

                        for (int i = 0; i < ABInfo.Length; i++)
                        {
                            if (ABInfo[i].IsPreLoad == false) continue;
                            if (!tempAskDownList.ContainsKey(ABInfo[i].AssetName))
                            {
                                tempAskDownList.Add(ABInfo[i].AssetName,ABInfo[i]);
                            }
                        }
                    }
                }
                break;
            // Every notice texture is listed, with no preload or null check, so m_NoticeLarge and
            // its elements must not be null.
            case TableType.Notice_LargeTextureTable:
                {
                    for (int i = 0; i < m_NoticeLarge.Length; i++)
                    {
                        if (!tempAskDownList.ContainsKey(m_NoticeLarge[i].AssetName))
                        {
                            tempAskDownList.Add(m_NoticeLarge[i].AssetName, m_NoticeLarge[i]);
                        }
                    }
                }
                break;
            case TableType.Notice_SmallTextureTable:
                {
                    for (int i = 0; i < m_NoticeSmall.Length; i++)
                    {
                        if (!tempAskDownList.ContainsKey(m_NoticeSmall[i].AssetName))
                        {
                            tempAskDownList.Add(m_NoticeSmall[i].AssetName, m_NoticeSmall[i]);
                        }
                    }
                }
                break;
            case TableType.TextureTable:   
                {
                    var value = m_TextureTable.Values.GetEnumerator();
                    while (value.MoveNext())
                    {
                        if (value.Current != null && !tempAskDownList.ContainsKey(value.Current.AssetName))
                        {
                            tempAskDownList.Add(value.Current.AssetName, value.Current);
                        }
                    }
                }
                break;
            case TableType.UITable:
                {
                    var value = m_UITable.Values.GetEnumerator();
                    while (value.MoveNext())
                    {
                        if (value.Current != null && !tempAskDownList.ContainsKey(value.Current.AssetName))
                        {
                            tempAskDownList.Add(value.Current.AssetName, value.Current);
                        }
                    }
                }
                break;
            case TableType.AniTable:
                {
                    var value = m_CharAni.Values.GetEnumerator();
                    while (value.MoveNext())
                    {
                        if (value.Current != null && !tempAskDownList.ContainsKey(value.Current.AssetName))
                        {
                            tempAskDownList.Add(value.Current.AssetName, value.Current);
                        }
                    }
                }
                break;
            case TableType.ParticleTable:
                {
                    var value = m_ParticleTable.Values.GetEnumerator();
                    while (value.MoveNext())
                    {
                        if (value.Current != null && !tempAskDownList.ContainsKey(value.Current.AssetName))
                        {
                            tempAskDownList.Add(value.Current.AssetName, value.Current);
                        }
                    }
                }
                break;
            // Music uses the lowercase isPreLoad field but the same preload-or-_currentVer rule as
            // the item tables.
            case TableType.MusicListTable_Base:
                {
                    var value = m_MusicBase.Values.GetEnumerator();
                    while(value.MoveNext())
                    {
                        if (value.Current.ABInfo != null && value.Current.isPreLoad)
                        {
                            if (!tempAskDownList.ContainsKey(value.Current.ABInfo.AssetName))
                            {
                                tempAskDownList.Add(value.Current.ABInfo.AssetName, value.Current.ABInfo);
                            }
                        }
                        else if (value.Current.ABInfo != null && _currentVer.ContainsKey(value.Current.ABInfo.AssetName))
                        { 
                            if(!tempAskDownList.ContainsKey(value.Current.ABInfo.AssetName))
                            {
                                tempAskDownList.Add(value.Current.ABInfo.AssetName,value.Current.ABInfo);
                            }
                        }
                    }
                }
                break; 
            // Every stage with bundle info is listed, with no preload check.
            case TableType.StageTable:
                {
                    var value = m_StageTable.Values.GetEnumerator();
                    while (value.MoveNext())
                    {
                        if (value.Current.ABInfo != null )
                        {
                            if (!tempAskDownList.ContainsKey(value.Current.ABInfo.AssetName))
                            {
                                tempAskDownList.Add(value.Current.ABInfo.AssetName, value.Current.ABInfo);
                            }
                        }
                    }
                }
                break; 
            case TableType.WaitingroomTable:
                {
                    var value = m_WaittingRoomTable.Values.GetEnumerator();
                    while (value.MoveNext())
                    {
                        if (value.Current.ABInfo != null && !tempAskDownList.ContainsKey(value.Current.ABInfo.AssetName))
                        {
                            tempAskDownList.Add(value.Current.ABInfo.AssetName, value.Current.ABInfo);
                        }
                    }
                }
                break;
            case TableType.SharedTexture:
                {
                    var value = m_SharedTextureTable.Values.GetEnumerator();
                    while (value.MoveNext())
                    {
                        if (value.Current != null && !tempAskDownList.ContainsKey(value.Current.AssetName))
                        {
                            tempAskDownList.Add(value.Current.AssetName, value.Current);
                        }
                    }
                }
                break;
            // Each balloon adds its three size bundles; the size entries are not null-checked, so
            // all three must be present.
            case TableType.BalloonTable:
                {
                    var value = m_BalloonTable.Values.GetEnumerator();
                    while (value.MoveNext())
                    {
                        if (value.Current != null)
                        {
                            if (!tempAskDownList.ContainsKey(value.Current.Size10ABInfo.AssetName))
                            {
                                tempAskDownList.Add(value.Current.Size10ABInfo.AssetName, value.Current.Size10ABInfo);
                            }
                            if (!tempAskDownList.ContainsKey(value.Current.Size20ABInfo.AssetName))
                            {
                                tempAskDownList.Add(value.Current.Size20ABInfo.AssetName, value.Current.Size20ABInfo);
                            }
                            if (!tempAskDownList.ContainsKey(value.Current.Size40ABInfo.AssetName))
                            {
                                tempAskDownList.Add(value.Current.Size40ABInfo.AssetName, value.Current.Size40ABInfo);
                            }
                        }
                    }
                }
                break;
            case TableType.groupanitable:
                {
                    var value = m_GroupAniTable.Values.GetEnumerator();
                    while (value.MoveNext())
                    {
                        if (value.Current.ABInfo != null && !tempAskDownList.ContainsKey(value.Current.ABInfo.AssetName))
                        {
                            tempAskDownList.Add(value.Current.ABInfo.AssetName, value.Current.ABInfo);
                        }
                    }
                }
                break;
            // Each mode can add up to three icon bundles, each skipped when null; an icon shared
            // by several modes is listed once.
            case TableType.ModeInfo:
                {
                    var value = m_ModeTable.Values.GetEnumerator();
                    while (value.MoveNext())
                    {
                        if (value.Current.Icon_Large != null && !tempAskDownList.ContainsKey(value.Current.Icon_Large.AssetName))
                        {
                            tempAskDownList.Add(value.Current.Icon_Large.AssetName, value.Current.Icon_Large);
                        }

                        if (value.Current.Icon_Small != null && !tempAskDownList.ContainsKey(value.Current.Icon_Small.AssetName))
                        {
                            tempAskDownList.Add(value.Current.Icon_Small.AssetName, value.Current.Icon_Small);
                        }

                        if (value.Current.Icon_RoomList != null && !tempAskDownList.ContainsKey(value.Current.Icon_RoomList.AssetName))
                        {
                            tempAskDownList.Add(value.Current.Icon_RoomList.AssetName, value.Current.Icon_RoomList);
                        }
                    }
                }
                break;
            // IQ tower entries contribute their StageInfo bundle; m_IQTowerTable must be filled by
            // Co_IQTowerTable or SetTableManagerData, and RemoveQuizTable sets it back to null.
            case TableType.IQTowerTable:
                {
                    var value = m_IQTowerTable.Values.GetEnumerator();
                    while (value.MoveNext())
                    {
                        if (value.Current.StageInfo != null && !tempAskDownList.ContainsKey(value.Current.StageInfo.AssetName))
                        {
                            tempAskDownList.Add(value.Current.StageInfo.AssetName, value.Current.StageInfo);
                        }
                    }
                }
                break;
            case TableType.ProfileItemTable:
                {
                    // Only Skin and Background items are listed, as in the CoupleTable case; a pose
                    // plays an emotion clip by its FileName instead of loading its bundle.
                    var value = m_ProfileItemInfo.Values.GetEnumerator();
                    while (value.MoveNext())
                    {
                        if (value.Current.ABInfo != null && value.Current.IsPreLoad)
                        {
                            if (!tempAskDownList.ContainsKey(value.Current.ABInfo.AssetName))
                            {
                                if (value.Current.Type == COUPLE_TYPE.Skin ||
                                    value.Current.Type == COUPLE_TYPE.Background)
                                    tempAskDownList.Add(value.Current.ABInfo.AssetName, value.Current.ABInfo);
                            }
                        }
                        else if (value.Current.ABInfo != null &&
                                 _currentVer.ContainsKey(value.Current.ABInfo.AssetName))
                        {
                            if (!tempAskDownList.ContainsKey(value.Current.ABInfo.AssetName))
                            {
                                if (value.Current.Type == COUPLE_TYPE.Skin ||
                                    value.Current.Type == COUPLE_TYPE.Background)
                                    tempAskDownList.Add(value.Current.ABInfo.AssetName, value.Current.ABInfo);
                            }
                        }
                    }
                }
                break;
            // Same rules as the ProfileItemTable case, applied to the family profile items.
            case TableType.FamProfileItemTable:
                {
                    var value = m_FamProfileItemInfo.Values.GetEnumerator();
                    while (value.MoveNext())
                    {
                        if (value.Current.ABInfo != null && value.Current.IsPreLoad)
                        {
                            if (!tempAskDownList.ContainsKey(value.Current.ABInfo.AssetName))
                            {
                                if (value.Current.Type == COUPLE_TYPE.Skin ||
                                    value.Current.Type == COUPLE_TYPE.Background)
                                    tempAskDownList.Add(value.Current.ABInfo.AssetName, value.Current.ABInfo);
                            }
                        }
                        else if (value.Current.ABInfo != null &&
                                 _currentVer.ContainsKey(value.Current.ABInfo.AssetName))
                        {
                            if (!tempAskDownList.ContainsKey(value.Current.ABInfo.AssetName))
                            {
                                if (value.Current.Type == COUPLE_TYPE.Skin ||
                                    value.Current.Type == COUPLE_TYPE.Background)
                                    tempAskDownList.Add(value.Current.ABInfo.AssetName, value.Current.ABInfo);
                            }
                        }
                    }
                }
                break;
            // Face models get no entries here, so the result is empty.
            case TableType.FaceModelTable:

                break;
        }
        return tempAskDownList;
    }
    /// <summary>
    /// Builds the icon bundle list for item icons: four fixed currency icons first, then each
    /// table's IconABInfo keyed by AssetName. A name already present is not replaced, so the fixed
    /// icons win over table icons of the same name.
    /// </summary>
    public Dictionary<string,ABInfo> GetIconABInfo()
    {
        Dictionary<string, ABInfo> newIconTable = new Dictionary<string, ABInfo>();

        ABInfo temp = new ABInfo();
        temp.AssetName = "discount_coupon_icon";
        temp.Version = 1;
        temp.Path = "/LoveBeatM/(os)/itemicon/discount_coupon_icon";
        newIconTable.Add("discount_coupon_icon", temp);

        temp = new ABInfo();
        temp.AssetName = "beaticon_icon";
        temp.Version = 1;
        temp.Path = "/LoveBeatM/(os)/itemicon/beaticon_icon";
        newIconTable.Add("beaticon_icon", temp);

        temp = new ABInfo();
        temp.AssetName = "expicon_icon";
        temp.Version = 1;
        temp.Path = "/LoveBeatM/(os)/itemicon/expicon_icon";
        newIconTable.Add("expicon_icon", temp);

        temp = new ABInfo();
        temp.AssetName = "cashicon_icon";
        temp.Version = 1;
        temp.Path = "/LoveBeatM/(os)/itemicon/cashicon_icon";
        newIconTable.Add("cashicon_icon", temp);

        if (m_PartsTable != null)
        {
            var enumerator = m_PartsTable.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var extCurrent = enumerator.Current;
                // Entries named x_icon are logged and never added; IconABInfo itself is not
                // null-checked, so every item needs one.
                if (extCurrent.Value.IconABInfo.AssetName == "x_icon")
                {
                    DEBUG.Log("아이콘 없음");
                    continue;
                }
                else
                {
                    if (!newIconTable.ContainsKey(enumerator.Current.Value.IconABInfo.AssetName))
                        newIconTable.Add(enumerator.Current.Value.IconABInfo.AssetName,
                            enumerator.Current.Value.IconABInfo);
                }
            }
        }

        if (m_AccTable != null)
        {
            var enumerator = m_AccTable.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var extCurrent = enumerator.Current;
                if (extCurrent.Value.IconABInfo.AssetName == "x_icon")
                {
                    DEBUG.Log("아이콘 없음");
                    continue;
                }
                else
                {
                    if (!newIconTable.ContainsKey(enumerator.Current.Value.IconABInfo.AssetName))
                        newIconTable.Add(enumerator.Current.Value.IconABInfo.AssetName,
                            enumerator.Current.Value.IconABInfo);
                }
            }
        }

        if (m_SetTable != null)
        {
            var enumerator = m_SetTable.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var extCurrent = enumerator.Current;
                if (extCurrent.Value.IconABInfo.AssetName == "x_icon")
                {
                    DEBUG.Log("아이콘 없음");
                    continue;
                }
                else
                {

                    if (!newIconTable.ContainsKey(enumerator.Current.Value.IconABInfo.AssetName))
                        newIconTable.Add(enumerator.Current.Value.IconABInfo.AssetName,
                            enumerator.Current.Value.IconABInfo);
                }
            }
        }

        if (m_GeneralTable != null)
        {
            var enumerator = m_GeneralTable.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var extCurrent = enumerator.Current;
                if (extCurrent.Value.IconABInfo.AssetName == "x_icon")
                {
                    DEBUG.Log("아이콘 없음");
                    continue;
                }
                else
                {

                    if (!newIconTable.ContainsKey(enumerator.Current.Value.IconABInfo.AssetName))
                        newIconTable.Add(enumerator.Current.Value.IconABInfo.AssetName,
                            enumerator.Current.Value.IconABInfo);
                }
            }
        }

        if (m_CoupleTable != null)
        {
            var enumerator = m_CoupleTable.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var extCurrent = enumerator.Current;
                if (extCurrent.Value.IconABInfo.AssetName == "x_icon")
                {
                    DEBUG.Log("아이콘 없음");
                    continue;
                }
                else
                {

                    if (!newIconTable.ContainsKey(enumerator.Current.Value.IconABInfo.AssetName))
                        newIconTable.Add(enumerator.Current.Value.IconABInfo.AssetName,
                            enumerator.Current.Value.IconABInfo);
                }
            }
        }
        // Unlike the fields above, the material table is read straight from BinaryDataReader with
        // no null check.
        var materialtable = BinaryDataReader.MaterialTable;
        var materialEnum = materialtable.GetEnumerator();
        while (materialEnum.MoveNext())
        {
            var extCurrent = materialEnum.Current;
            if (extCurrent.Value.IconABInfo.AssetName == "x_icon")
            {
                DEBUG.Log("아이콘 없음");
                continue;
            }
            else
            {

                if (!newIconTable.ContainsKey(materialEnum.Current.Value.IconABInfo.AssetName))
                    newIconTable.Add(materialEnum.Current.Value.IconABInfo.AssetName,
                        materialEnum.Current.Value.IconABInfo);
            }
        }
        return newIconTable;
    }

    /// <summary>
    /// Returns a table's decrypted text from its saved file, using the password recorded in the
    /// version list; null when the type is not in the list, and an empty string when the file does
    /// not exist.
    /// </summary>
    public string GetTableStr(TableType _type)
    {
        if (m_UpdateTableVersion.ContainsKey(_type))
        {
            return ReadLocal(GetSavePath(_type), m_UpdateTableVersion[_type].EncryptPassword);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Reads an item animation file saved by Co_ItemAniTable, using the path and password of its
    /// entry; returns an empty string when the name was never registered.
    /// </summary>
    public string GetItemAniTable(string _itemAniTable)
    {
        if (m_ItemAnimation.ContainsKey(_itemAniTable))
        {
            return ReadLocal(pathForSaveFile(m_ItemAnimation[_itemAniTable].SavePath), m_ItemAnimation[_itemAniTable].EncryptPassword);
        }
        else
        {
            DEBUG.Log("해당하는 아이템의 애니메이션이 없습니다.");
            return string.Empty;
        }
    }

    /// <summary>
    /// Indexes BinaryDataReader's rare animation data by table name and then by figure; either key
    /// missing throws KeyNotFoundException.
    /// </summary>
    public List<RareAniInfo> GetRareAni(string _rareAniTable, FIGURE _figure)
    {
        string resultStr = string.Empty;

        List<RareAniInfo> _list = BinaryDataReader.RareAniTable[_rareAniTable][_figure];

        return _list;
    }

    /// <summary>
    /// Reads and decrypts a saved file. A missing file gives an empty string and a log entry; a
    /// file that fails to decrypt starts the recovery below.
    /// </summary>
    private string ReadLocal(string _path, string _password)
    {
        string resultStr = string.Empty;
        
        if (File.Exists(_path))
        {
            FileStream file = new FileStream(_path, FileMode.Open, FileAccess.Read);
            // The true argument lets the reader detect a byte-order mark; the saved text is
            // Base64, so the detected encoding does not change it.
            StreamReader sr = new StreamReader(file, true);
            resultStr = sr.ReadToEnd();
            try
            {
                // DecryptString throws FormatException for text that is not Base64 and usually
                // CryptographicException for a wrong password, both landing in the catch.
                resultStr = DecryptString(resultStr, _password);
            }
            catch
            {
                // The saved update table is deleted so that every table is reloaded.
                string _fileName = GetSavePath(TableType.UpdateTable);

                if (File.Exists(_fileName))
                {
                    File.Delete(_fileName);
                }

                // ErrorTable returns at once and the scene change comes a second later, so this
                // method still closes the file and returns in the meantime.
                ErrorTable();
            }

            sr.Close();
            file.Close();
        }
        else
        {
            DEBUG.Log("받은 테이블이 없습니다.");
        }

        return resultStr;
    }

    /// <summary>
    /// Schedules the return to the logo scene one second later instead of changing scene inside the
    /// current call.
    /// </summary>
    private void ErrorTable()
    {
        // Invoke finds the method by its name string, so renaming GotoLogoScene breaks this
        // without a compile error.
        Invoke("GotoLogoScene", 1);
    }

    /// <summary>
    /// Hands over to the logo scene; it also removes itself from OnSquence_PopupOK so that, when it
    /// was registered there as a popup handler, it does not run a second time.
    /// </summary>
    void GotoLogoScene()
    {
        EventHub.Inst.OnSquence_PopupOK -= GotoLogoScene;
        CustomFunction.GotoLogo();
    }

    /// <summary>
    /// Refreshes m_UpdateTableVersion: downloads the server list and records its versions and
    /// passwords, then, unless _reLoad is true, reads the saved list to record each table's current
    /// version and whether it is up to date. Network errors and unreadable lists restart this
    /// coroutine, so m_isUpdate is cleared only by a run in which both passes succeed.
    /// </summary>
    IEnumerator Co_LoadUpdateTable(bool _reLoad)
    {
        m_isUpdate = true;
        // Cleared first so that entries the server no longer lists do not survive.
        m_UpdateTableVersion.Clear();

        m_SavePath = GetSavePath(TableType.UpdateTable);
        m_Path = GetServerPath(TableType.UpdateTable);

        WWW www = new WWW(AntiCache.URLAntiCacheRandomizer(m_Path));
        // Polls isDone each frame; the other coroutines yield the WWW object itself, which waits
        // for the same completion.
        while (!www.isDone)
            yield return null;

        if (www.error != null)
        {
            ErrorPopup.PopupWWW(www.error, m_Path);
            DEBUG.Log(www.error + m_Path);
            // A failed download shows a popup and starts a new attempt at once with the same
            // arguments.
            StartCoroutine(Co_LoadUpdateTable(_reLoad));
            yield break;
        }

        m_Str = www.text;

        try
        {
            // Server pass: creates entries and sets UpdateVersion and EncryptPassword; it must run
            // before the saved pass, which only updates entries that already exist.
            ReadUpdateTable(m_Str, true);
        }
        catch (Exception e)
        {
            // An unreadable server list also deletes the saved list, so the retry has nothing old
            // to compare against.
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }

            StartCoroutine(Co_LoadUpdateTable(_reLoad));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_LoadUpdateTable Error", 0, 150, null);
            }
            yield break;
        }

        // Saved pass: the saved list is plain XML written by WriteUpdateTable, so it is parsed
        // without decryption. Example: server version 7 and saved version 7 give IsUpdateComplete
        // true; 7 and 6 give false.
        if (!_reLoad && File.Exists(m_SavePath))
        {
            FileStream file = new FileStream(m_SavePath, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(file, true);
            m_Str = sr.ReadToEnd();
            sr.Close();
            file.Close();

            try
            {
                ReadUpdateTable(m_Str, false);
            }
            catch (Exception e)
            {
                if (File.Exists(m_SavePath))
                {
                    File.Delete(m_SavePath);
                }
                // A corrupt saved list is deleted and the refresh restarts with _reLoad true,
                // which skips the saved pass so that every table counts as out of date.
                StartCoroutine(Co_LoadUpdateTable(true));

                if (!PlayerInfo.Inst.m_isLive)
                {
                    UIManager.Inst.Popup_OK("Co_LoadUpdateTable Error", 0, 150, null);
                }
                yield break;
            }
        }

        www.Dispose();
        m_isUpdate = false;
    }

    /// <summary>
    /// Fetches the keynote index (the bubble music list) from m_Path, saves it encrypted, then
    /// parses it into m_keynoteDataList and m_keynoteABInfoList. SetType must have run for
    /// MusicListTable_Bubble, and this coroutine downloads whatever _reLoad says.
    /// </summary>
    IEnumerator Co_KeynoteTable(bool _reLoad)
    {
        m_isUpdate = true;
        
        WWW www = new WWW(AntiCache.URLAntiCacheRandomizer(m_Path));
        yield return www;

        if (www.error != null)
        {
            // Only time-outs retry; any other error shows the error text with the file name and
            // ends the coroutine.
            if (www.error.ToLower().Contains("timed out"))
            {
                StartCoroutine(Co_KeynoteTable(_reLoad));
                yield break;
            }
            ErrorPopup.PopupWWW(www.error, m_Path);
            string _tempStr = www.error;
            string[] paths = m_Path.Split('/');
            // The part of the URL after the last slash is the file name shown to the user.
            UIManager.Inst.Popup_OK(TextManager.Inst.GetText(TextEnum.ErrorCode3) +  _tempStr + " , " + paths[paths.Length-1], 0, 150, null);
            yield break;
        }

        m_Str = www.text;

        // The raw text is saved before it is parsed; WriteTable also clears m_isUpdate, which this
        // coroutine clears again at its end.
        WriteTable(m_Type);

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(m_Str);
        // Each child row under the Sheet1 root describes one keynote file.
        XmlElement rootElement = doc["Sheet1"];

        // Both lists are rebuilt from scratch on each run.
        m_keynoteDataList.Clear();
        m_keynoteABInfoList.Clear();

        foreach (XmlElement element in rootElement.ChildNodes)
        {
            KeynoteDataObj data = new KeynoteDataObj();
            // File names are lowercased so that keys, save paths and server URLs all use the same
            // spelling.
            data.FileName = element["KeyNoteFileName"].InnerText.ToLower();
            data.FileName = data.FileName.ToLower();
            data.ServerPath = pathForServerFile_Keynote(data.FileName);
            // The keynote file is saved as its name plus .bytes under the data folder;
            // pathForSaveFile throws if the name leads outside it.
            data.SavePath = GetSavePath(string.Format("{0}.bytes", data.FileName));
            // Convert.ToInt32 throws on a non-numeric Version, ending the coroutine.
            data.Version = Convert.ToInt32(element["Version"].InnerText);

            m_keynoteDataList.Add(data);

            ABInfo info = new ABInfo();
            info.AssetName = data.FileName;
            info.Path = data.SavePath;
            info.Version = data.Version;
            // CRC is set to 0 for every keynote entry.
            info.CRC = 0;
            
            // Add throws ArgumentException if two rows share a file name, which ends the
            // coroutine.
            m_keynoteABInfoList.Add(info.AssetName, info);
        }

        www.Dispose();
        m_isUpdate = false;
    }

    /// <summary>
    /// Starts the keynote downloads; isDone is called once for each file fetched, with nowType
    /// passed back unchanged.
    /// </summary>
    public void DownloadKeynoteFiles(bool _reLoad, Action<bool, ABInfo, int> isDone , int nowType)
    {
        StartCoroutine(Co_KeynoteFiles(_reLoad , isDone, nowType));
    }

    /// <summary>
    /// Downloads each listed keynote file not yet fetched, saves it as binary, reads its header
    /// back from disk and reports each file through isDone. Files are fetched one at a time; a
    /// time-out restarts the whole loop, which skips files already in m_downloadedKeynotes, and any
    /// other error stops it after a popup.
    /// </summary>
    IEnumerator Co_KeynoteFiles(bool _reLoad, Action<bool, ABInfo, int> isDone, int nowType)
    {
        for (int i = 0; i < m_keynoteDataList.Count; i++)
        {
            KeynoteDataObj keynoteData = m_keynoteDataList[i];

            if (!m_keynoteABInfoList.ContainsKey(keynoteData.FileName))
            { continue; }

            if (m_downloadedKeynotes.Contains(keynoteData))
            { continue; }

            // The server path is lowercased again before the request.
            WWW www = new WWW(AntiCache.URLAntiCacheRandomizer(keynoteData.ServerPath.ToLower()));
            yield return www;

            if (www.error != null)
            {
                if (www.error.ToLower().Contains("timed out"))
                {
                    StartCoroutine(Co_KeynoteFiles(_reLoad, isDone, nowType));
                    yield break;
                }
                ErrorPopup.PopupWWW(www.error, m_Path);
                string _tempStr = www.error;
                string[] paths = keynoteData.ServerPath.Split('/');
                UIManager.Inst.Popup_OK(TextManager.Inst.GetText(TextEnum.ErrorCode3) + _tempStr + " , " + paths[paths.Length - 1], 0, 150, null);
                yield break;
            }

            // Creates the folder for the save path when needed, since FileStream does not create
            // directories.
            string directoryPath = Path.GetDirectoryName(keynoteData.SavePath);

            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            // FileMode.Create overwrites an older copy; closing the BinaryWriter also closes fs.
            FileStream fs = new FileStream(keynoteData.SavePath, FileMode.Create, FileAccess.Write);
            BinaryWriter bw = new BinaryWriter(fs);
            bw.Write(www.bytes);
            bw.Close();

            // The saved file is reopened for reading so its header is parsed from disk.
            fs = new FileStream(keynoteData.SavePath, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs);

            #region data read
            // Header layout from the start of the file: three floats (SDT, BPM, BlockTime), the
            // int DivisionBeat, three more floats, then the int note count, 32 bytes in all, read
            // little-endian as BinaryReader always does; a shorter file throws
            // EndOfStreamException.
            float _SDT					= br.ReadSingle();
            float _BPM					= br.ReadSingle();
            float _BlockTime			= br.ReadSingle();
            int _DivisionBeat			= br.ReadInt32();
            float _NoteCircleSize		= br.ReadSingle();
            float _NoteCircleDecreaseTime = br.ReadSingle();
            float _NoteDotInterval		= br.ReadSingle();

            // Beat length is the block time split into DivisionBeat parts, e.g. 2.0 / 4 = 0.5; the
            // division is done in float, so a DivisionBeat of 0 gives infinity or NaN rather than
            // an exception.
            float _BeatTime				= _BlockTime / _DivisionBeat;

            int nCount					= br.ReadInt32();
            
            #endregion

            br.Close();

            // Recorded before the callback so that a rerun, or GetKeynoteDataCount called from
            // isDone, already counts this file.
            m_downloadedKeynotes.Add(keynoteData);

            // True unless the list changed while the download was in flight; otherwise isDone gets
            // false and an ABInfo holding only the asset name.
            if (m_keynoteABInfoList.ContainsKey(keynoteData.FileName))
            {
                isDone(true , m_keynoteABInfoList[keynoteData.FileName], nowType);
            }
            else
            {
                ABInfo dummyInfo = new ABInfo();
                dummyInfo.AssetName = keynoteData.FileName;
                isDone(false , dummyInfo, nowType);
            }
           
            www.Dispose();
        }
    }


    /// <summary>
    /// Refreshes the item animation list and its files. It downloads the list, reads the saved list
    /// unless _reLoad is true, downloads each file that is new or whose version differs, registers
    /// every entry in m_ItemAnimation and finally saves the new list. Any network or parse failure
    /// restarts the coroutine, and entries registered before the failure are skipped on the retry.
    /// </summary>
    IEnumerator Co_ItemAniTable(bool _reLoad)
    {
        m_isUpdate = true;

        m_SavePath = GetSavePath(TableType.ItemAnimationTable);
        m_Path = GetServerPath(TableType.ItemAnimationTable);

        // Waits until Unity's Caching system reports ready before the first request.
        while (!Caching.ready)
        {
            yield return null;
        }

        WWW www = new WWW(AntiCache.URLAntiCacheRandomizer(m_Path));
        yield return www;

        if (www.error != null)
        {
            ErrorPopup.PopupWWW(www.error, m_Path);
            DEBUG.Log(www.error + m_Path);
            StartCoroutine(Co_ItemAniTable(_reLoad));
            yield break;
        }

        m_Str = www.text;

        Dictionary<string, ItemAnimationTable> server;
        // The server list must parse; if it does not, the saved list is deleted and the coroutine
        // restarts with the same _reLoad.
        try
        {
            server = ReadItemAniTable(m_Str);
        }
        catch (Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_ItemAniTable(_reLoad));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_ItemAniTable Error", 0, 150, null);
            }
            yield break;
        }

        Dictionary<string, ItemAnimationTable> local;
        if (!_reLoad && File.Exists(m_SavePath))
        {
            FileStream file = new FileStream(m_SavePath, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(file, true);
            string Local = sr.ReadToEnd();
            try
            {
                // The saved list is encrypted with m_Password from ReadTable, unlike the animation
                // files, which each use their own password.
                Local = DecryptString(Local, m_Password);
            }
            catch
            {
                string _fileName = GetSavePath(TableType.ItemAnimationTable);

                if (File.Exists(_fileName))
                {
                    File.Delete(_fileName);
                }

                // After a decrypt failure the saved list is deleted and a return to the logo scene
                // is scheduled; parsing the undecrypted text below then throws, which restarts the
                // load with _reLoad true.
                ErrorTable();
            }
            sr.Close();
            file.Close();

            try
            {
                local = ReadItemAniTable(Local);
            }
            catch (Exception e)
            {
                if (File.Exists(m_SavePath))
                {
                    File.Delete(m_SavePath);
                }
                StartCoroutine(Co_ItemAniTable(true));

                if (!PlayerInfo.Inst.m_isLive)
                {
                    UIManager.Inst.Popup_OK("Co_ItemAniTable Error", 0, 150, null);
                }
                yield break;
            }
        }
        else
        {
            // With no saved list every server entry counts as new and is downloaded.
            local = new Dictionary<string, ItemAnimationTable>();
        }


        string str = string.Empty;
        string savepath = string.Empty;
        string serverpath = string.Empty;
        var enume = server.GetEnumerator();
        while (enume.MoveNext())
        {
            // Entries already registered in this session are skipped, so a file is downloaded at
            // most once per session.
            if (!m_ItemAnimation.ContainsKey(enume.Current.Key))
            {
                if (local.ContainsKey(enume.Current.Key))
                {
                    // Example: saved version 3 and server version 4 download the file again; equal
                    // versions keep the saved file and only register the entry.
                    if (local[enume.Current.Key].Version != enume.Current.Value.Version)
                    {
                        // Each animation file is fetched from the data table folder under the list
                        // key plus .xml.
                        serverpath = pathForSeverFile(string.Format("{0}.xml", enume.Current.Key));
                        WWW temp_www = new WWW(AntiCache.URLAntiCacheRandomizer(serverpath));
                        yield return temp_www;
                        if (temp_www.error != null)
                        {
                            DEBUG.Log(temp_www.error + serverpath);
                            ErrorPopup.PopupWWW(temp_www.error, m_Path);
                            StartCoroutine(Co_ItemAniTable(_reLoad));
                            yield break;

                        }
                        str = temp_www.text;
                        temp_www.Dispose();
                        savepath = pathForSaveFile(enume.Current.Value.SavePath);
                        // Saved to the entry's own SavePath with its own password; pathForSaveFile
                        // throws for a SavePath leading outside the data folder, which ends the
                        // coroutine.
                        WriteTable_ItemAni(str, savepath, enume.Current.Value.EncryptPassword);
                    }
                }
                else
                {
                    serverpath = pathForSeverFile(string.Format("{0}.xml", enume.Current.Key));
                    WWW temp_www = new WWW(AntiCache.URLAntiCacheRandomizer(serverpath));
                    yield return temp_www;

                    if (temp_www.error != null)
                    {
                        ErrorPopup.PopupWWW(temp_www.error, m_Path);
                        DEBUG.Log(temp_www.error + serverpath);
                        StartCoroutine(Co_ItemAniTable(_reLoad));
                        yield break;
                    }

                    str = temp_www.text;
                    temp_www.Dispose();
                    savepath = pathForSaveFile(enume.Current.Value.SavePath);
                    WriteTable_ItemAni(str, savepath, enume.Current.Value.EncryptPassword);
                }
                // Registered whether or not a download was needed.
                m_ItemAnimation.Add(enume.Current.Key, enume.Current.Value);
            }
        }

        www.Dispose();
        // m_Str still holds the downloaded list, which WriteTable saves as the new saved list
        // before clearing the busy flag.
        WriteTable(TableType.ItemAnimationTable);
        m_isUpdate = false;
    }

    /// <summary>
    /// Same flow as Co_ItemAniTable for the rare animation list, except that registered keys are
    /// lowercased.
    /// </summary>
    IEnumerator Co_RareAniTable(bool _reLoad)
    {
        m_isUpdate = true;

        m_SavePath = GetSavePath(TableType.RareAniTable);
        m_Path = GetServerPath(TableType.RareAniTable);

        while (!Caching.ready)
        {
            yield return null;
        }

        WWW www = new WWW(AntiCache.URLAntiCacheRandomizer(m_Path));
        yield return www;

        if (www.error != null)
        {
            ErrorPopup.PopupWWW(www.error, m_Path);
            DEBUG.Log(www.error + m_Path);
            StartCoroutine(Co_RareAniTable(_reLoad));
            yield break;
        }

        m_Str = www.text;

        Dictionary<string, RareAnimationTable> server;
        try
        {
            server = ReadRareAniListTable(m_Str);
        }
        catch (Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_RareAniTable(_reLoad));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_RareAniTable Error", 0, 150, null);
            }
            yield break;
        }

        Dictionary<string, RareAnimationTable> local;
        if (!_reLoad && File.Exists(m_SavePath))
        {
            FileStream file = new FileStream(m_SavePath, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(file, true);
            string Local = sr.ReadToEnd();
            try
            {
                Local = DecryptString(Local, m_Password);
            }
            catch
            {
                // Builds the same path as m_SavePath, without pathForSaveFile's folder check.
                string _fileName = string.Format("{0}/{1}", Application.persistentDataPath, GetFileName_Save(TableType.RareAniTable));

                if (File.Exists(_fileName))
                {
                    File.Delete(_fileName);
                }

                ErrorTable();
            }
            sr.Close();
            file.Close();

            try
            {
                local = ReadRareAniListTable(Local);
            }
            catch (Exception e)
            {
                if (File.Exists(m_SavePath))
                {
                    File.Delete(m_SavePath);
                }
                StartCoroutine(Co_RareAniTable(true));

                if (!PlayerInfo.Inst.m_isLive)
                {
                    UIManager.Inst.Popup_OK("Co_RareAniTable Error", 0, 150, null);
                }
                yield break;
            }
        }
        else
        {
            local = new Dictionary<string, RareAnimationTable>();
        }


        string str = string.Empty;
        string savepath = string.Empty;
        string serverpath = string.Empty;
        var enume = server.GetEnumerator();
        while (enume.MoveNext())
        {
            // Registration is checked and stored under the lowercased key, while the saved list is
            // matched by the key as sent.
            if (!m_RareAnimation.ContainsKey(enume.Current.Key.ToLower()))
            {
                if (local.ContainsKey(enume.Current.Key))
                {
                    if (local[enume.Current.Key].Version != enume.Current.Value.Version)
                    {
                        serverpath = pathForSeverFile(string.Format("{0}.xml", enume.Current.Key));
                        WWW temp_www = new WWW(AntiCache.URLAntiCacheRandomizer(serverpath));
                        yield return temp_www;
                        if (temp_www.error != null)
                        {
                            DEBUG.Log(temp_www.error + serverpath);
                            ErrorPopup.PopupWWW(temp_www.error, m_Path);
                            StartCoroutine(Co_RareAniTable(_reLoad));
                            yield break;

                        }
                        str = temp_www.text;
                        temp_www.Dispose();
                        savepath = pathForSaveFile(enume.Current.Value.SavePath);
                        WriteTable_ItemAni(str, savepath, enume.Current.Value.EncryptPassword);
                    }
                }
                else
                {
                    serverpath = pathForSeverFile(string.Format("{0}.xml", enume.Current.Key));
                    WWW temp_www = new WWW(AntiCache.URLAntiCacheRandomizer(serverpath));
                    yield return temp_www;

                    if (temp_www.error != null)
                    {
                        ErrorPopup.PopupWWW(temp_www.error, m_Path);
                        DEBUG.Log(temp_www.error + serverpath);
                        StartCoroutine(Co_RareAniTable(_reLoad));
                        yield break;
                    }

                    str = temp_www.text;
                    temp_www.Dispose();
                    savepath = pathForSaveFile(enume.Current.Value.SavePath);
                    WriteTable_ItemAni(str, savepath, enume.Current.Value.EncryptPassword);
                }
                m_RareAnimation.Add(enume.Current.Key.ToLower(), enume.Current.Value);
            }
        }

        www.Dispose();
        WriteTable(TableType.RareAniTable);
        m_isUpdate = false;
    }

    /// <summary>
    /// Loads the parts table through Co_Load and then takes m_PartsTable and m_FaceTable from
    /// BinaryDataReader. On reload it saves the parts text and then writes the face table as its
    /// own file, which is what GetTableStr reads for LBM_ItemTable_Face, since that type has no
    /// loader.
    /// </summary>
    IEnumerator Co_LoadItemTable_Parts(bool _reLoad)
    {
        m_isLoad = true;
        // Co_Load fills m_Str from the saved file or the server and clears m_isLoad; the loop
        // below waits a frame at a time for that.
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            // Only these assignments are guarded; a failure deletes the saved file and restarts
            // with _reLoad true so that the next attempt downloads.
            m_PartsTable = BinaryDataReader.PartsInfo;
            m_FaceTable = BinaryDataReader.FaceInfos;
        }
        catch (Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_LoadItemTable_Parts(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_LoadItemTable_Parts Error", 0, 150, null);
            }
            yield break;
        }

        if (_reLoad)
        {
            
            // Saves m_Str encrypted with the parts password and clears the busy flag; it also sets
            // m_SavePath, which is why the face path is assigned right after.
            WriteTable(TableType.LBM_ItemTable);

            m_SavePath = GetSavePath(TableType.LBM_ItemTable_Face);
            // The face file is encrypted with m_Password, still the parts password;
            // ReadUpdateTable gives LBM_ItemTable_Face the same password, so GetTableStr can
            // decrypt it.
            WriteFaceABTable(m_FaceTable, m_SavePath);
        }
        else
        {
            // When the saved copy was used there is nothing new to save.
            m_isUpdate = false;
        }
    }

    /// <summary>
    /// Same pattern as Co_LoadItemTable_Parts for accessories: wait for Co_Load, take the table
    /// from BinaryDataReader, save the text on reload.
    /// </summary>
    IEnumerator Co_LoadItemTable_Acc(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }
        try
        {
            m_AccTable = BinaryDataReader.AccInfos;
        }
        catch (Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_LoadItemTable_Acc(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_LoadItemTable_Acc Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.LBM_ItemTable_Acc);
        }
        else
        {
            m_isUpdate = false;
        }
    }

    /// <summary>
    /// Same pattern for item sets.
    /// </summary>
    IEnumerator Co_LoadItemTable_Set(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            m_SetTable = BinaryDataReader.SetInfos;	
        }
        catch(Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_LoadItemTable_Set(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_LoadItemTable_Set Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.LBM_ItemTable_Set);
        }
        else
        {
            m_isUpdate = false;
        }
    }

    /// <summary>
    /// Same pattern for general items, which GetIconABInfo also reads.
    /// </summary>
    IEnumerator Co_LoadItemTable_General(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            m_GeneralTable = BinaryDataReader.GeneralInfos;
        }
        catch (Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_LoadItemTable_General(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_LoadItemTable_General Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.LBM_GeneralItemTable);
        }
        else
        {
            m_isUpdate = false;
        }
    }

    /// <summary>
    /// Same pattern for couple items; this catch takes no exception variable but behaves the same.
    /// </summary>
    IEnumerator Co_LoadItemTable_Couple(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            m_CoupleTable = BinaryDataReader.CoupleInfos;
        }
        catch
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_LoadItemTable_Couple(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_LoadItemTable_Couple Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.CoupleTable);
        }
        else
        {
            m_isUpdate = false;
        }
    }

    /// <summary>
    /// Large notice textures follow the common pattern; the result is an array, which GetABInfoDic
    /// lists without filtering.
    /// </summary>
    IEnumerator Co_Notice_LargeTexture(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            m_NoticeLarge = BinaryDataReader.NoticeLarge;
        }
        catch
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_Notice_LargeTexture(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_Notice_LargeTexture Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.Notice_LargeTextureTable);
        }
        else
        {
            m_isUpdate = false;
        }
    }

    /// <summary>
    /// Same pattern for small notice textures.
    /// </summary>
    IEnumerator Co_Notice_SmallTexture(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            m_NoticeSmall = BinaryDataReader.NoticeSmall;
        }
        catch
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_Notice_SmallTexture(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_Notice_SmallTexture Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.Notice_SmallTextureTable);
        }
        else
        {
            m_isUpdate = false;
        }
    }

    /// <summary>
    /// Same pattern for the texture table.
    /// </summary>
    IEnumerator Co_TextureTable(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            m_TextureTable = BinaryDataReader.TextureTable;
        }
        catch (Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_TextureTable(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_TextureTable Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.TextureTable);
        }
        else
        {
            m_isUpdate = false;
        }
    }
    /// <summary>
    /// Same pattern for brooches; GetBroochABInfo reads the result.
    /// </summary>
    IEnumerator Co_BroochTable(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            m_BroochTable = BinaryDataReader.BroochTable;
        }
        catch (Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_BroochTable(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_BroochTable Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.BroochTable);
        }
        else
        {
            m_isUpdate = false;
        }
    }
    /// <summary>
    /// Same pattern for the UI table.
    /// </summary>
    IEnumerator Co_UITable(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            m_UITable = BinaryDataReader.UITable;
        }
        catch (Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_UITable(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_UITable Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.UITable);
        }
        else
        {
            m_isUpdate = false;
        }
    }

    /// <summary>
    /// Same pattern for the particle table.
    /// </summary>
    IEnumerator Co_ParticleTable(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            m_ParticleTable = BinaryDataReader.ParticleTable;
        }
        catch (Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_ParticleTable(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_ParticleTable Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.ParticleTable);
        }
        else
        {
            m_isUpdate = false;
        }
    }

    /// <summary>
    /// Unlike the BinaryDataReader loaders, this one parses m_Str itself with XmlIO.ReadABTable, so
    /// m_Str must hold the decrypted text when Co_Load finishes.
    /// </summary>
    IEnumerator Co_DanceTable(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            // A parse failure deletes the saved file and restarts with _reLoad true so the next
            // attempt downloads.
            m_DanceABTable = XmlIO.ReadABTable(m_Str);
        }
        catch(Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_DanceTable(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_DanceTable Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.DanceABTable);
        }
        else
        {
            m_isUpdate = false;
        }
    }

    /// <summary>
    /// Parses m_Str with XmlIO.ReadABTable, as Co_DanceTable does, into the couple pose table.
    /// </summary>
    IEnumerator Co_CouplePoseTable(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            m_CouplePoseABTable = XmlIO.ReadABTable(m_Str);
        }
        catch (Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_CouplePoseTable(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_CouplePoseTable Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.CouplePoseTable);
        }
        else
        {
            m_isUpdate = false;
        }
    }

    /// <summary>
    /// Parses m_Str with XmlIO.ReadABTable into the emotion table.
    /// </summary>
    IEnumerator Co_EmotionAni(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            m_EmotionTable = XmlIO.ReadABTable(m_Str);
        }
        catch (Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_EmotionAni(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_EmotionAni Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.EmotionAnimationTable);
        }
        else
        {
            m_isUpdate = false;
        }
    }

    /// <summary>
    /// Parses m_Str with XmlIO.ReadABTable into the character animation table.
    /// </summary>
    IEnumerator Co_AniTable(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            m_CharAni = XmlIO.ReadABTable(m_Str);
        }
        catch (Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_AniTable(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_AniTable Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.AniTable);
        }
        else
        {
            m_isUpdate = false;
        }
    }

    /// <summary>
    /// Same pattern for the base music list; MusicDown and GetABInfoDic read the result.
    /// </summary>
    IEnumerator Co_MusicListTable_Base(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            m_MusicBase = BinaryDataReader.MusicListTable_Base;
        }
        catch (Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_MusicListTable_Base(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_MusicListTable_Base Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.MusicListTable_Base);
        }
        else
        {
            m_isUpdate = false;
        }
    }

    /// <summary>
    /// Same pattern for stages.
    /// </summary>
    IEnumerator Co_StageTable(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            m_StageTable = BinaryDataReader.StageinfoTable;
        }
        catch (Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_StageTable(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_StageTable Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.StageTable);
        }
        else
        {
            m_isUpdate = false;
        }
    }

    /// <summary>
    /// Same pattern for waiting rooms; this is the only loader whose error popup text lacks the Co_
    /// prefix.
    /// </summary>
    IEnumerator Co_WaitingroomTable(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }
        try
        {
            m_WaittingRoomTable = BinaryDataReader.WaitingRoomInfo;
        }
        catch (Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_WaitingroomTable(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("WaitingroomTable Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.WaitingroomTable);
        }
        else
        {
            m_isUpdate = false;
        }
    }

    /// <summary>
    /// Same pattern for shared textures.
    /// </summary>
    IEnumerator Co_SharedTextureTable(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            m_SharedTextureTable = BinaryDataReader.SharedTextureInfo;
        }
        catch (Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_SharedTextureTable(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("SharedTextureTable Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.SharedTexture);
        }
        else
        {
            m_isUpdate = false;
        }
    }

    /// <summary>
    /// Same pattern for balloons.
    /// </summary>
    IEnumerator Co_BalloonTable(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            m_BalloonTable = BinaryDataReader.BalloonTable;
        }
        catch (Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_BalloonTable(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_BalloonTable Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.BalloonTable);
        }
        else
        {
            m_isUpdate = false;
        }
    }

    /// <summary>
    /// Parses m_Str with XmlIO.ReadGroupAniTable; this is the only place m_GroupAniTable is filled.
    /// </summary>
    IEnumerator Co_GroupAniTable(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            m_GroupAniTable = XmlIO.ReadGroupAniTable(m_Str);
        }
        catch (Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_GroupAniTable(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_GroupAniTable Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.groupanitable);
        }
        else
        {
            m_isUpdate = false;
        }
    }

    /// <summary>
    /// The only place m_FaceModelTable is filled; GetABInfoDic lists nothing for it.
    /// </summary>
    IEnumerator Co_FaceModelTable(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            m_FaceModelTable = XmlIO.ReadFaceModelTable(m_Str);
        }
        catch (Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_FaceModelTable(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_FaceModelTable Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.FaceModelTable);
        }
        else
        {
            m_isUpdate = false;
        }
    }

    IEnumerator Co_ModeInfoTable(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            // After the table is taken it is rebuilt in ascending Sorting order, as
            // SetTableManagerData does, before the save step.
            m_ModeTable = BinaryDataReader.ModeTable;
        }
        catch (Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_ModeInfoTable(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_ModeInfoTable Error", 0, 150, null);
            }
            yield break;
        }

        /// <summary>
        /// 정렬
        /// </summary>
        m_ModeTable = m_ModeTable.OrderBy(x => x.Value.Sorting).ToDictionary(x => x.Key , x => x.Value);
        if (_reLoad)
        {
            WriteTable(TableType.ModeInfo);
        }
        else
        {
            m_isUpdate = false;
        }
    }

    /// <summary>
    /// QuizTableLoadAll runs this after SetType for IQTowerTable; it parses m_Str with XmlIO.
    /// </summary>
    IEnumerator Co_IQTowerTable(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            m_IQTowerTable = XmlIO.ReadIQTowerTable(m_Str);
        }
        catch (Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_IQTowerTable(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_IQTowerTable Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.IQTowerTable);
        }
        else
        {
            m_isUpdate = false;
        }
    }

    /// <summary>
    /// Run by QuizTableLoadAll for the quiz questions.
    /// </summary>
    IEnumerator Co_QuizTable(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            m_QuizTable = XmlIO.ReadQuizTable(m_Str);
        }
        catch (Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_QuizTable(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_QuizTable Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.QuizTable);
        }
        else
        {
            m_isUpdate = false;
        }
    }

    /// <summary>
    /// Run by QuizTableLoadAll for IQ tower rewards.
    /// </summary>
    IEnumerator Co_IQTowerRewardTable(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            m_IQTowerRewardTable = XmlIO.ReadIQTowerRewardTable(m_Str);
        }
        catch (Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_IQTowerRewardTable(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_IQTowerRewardTable Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.IQTowerRewardTable);
        }
        else
        {
            m_isUpdate = false;
        }
    }

    /// <summary>
    /// Run by QuizTableLoadAll for quiz chances.
    /// </summary>
    IEnumerator Co_QuizChanceTable(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            m_QuizChanceTable = XmlIO.ReadQuizChanceTable(m_Str);
        }
        catch (Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_QuizChanceTable(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_QuizChanceTable Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.QuizChanceTable);
        }
        else
        {
            m_isUpdate = false;
        }
    }
    /// <summary>
    /// Run by QuizTableLoadAll for quiz rewards, which FindQuizRewardData reads.
    /// </summary>
    IEnumerator Co_QuizRewardTable(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            m_QuizRewardTable = XmlIO.ReadQuizRewardTable(m_Str);
        }
        catch (Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_QuizRewardTable(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_QuizRewardTable Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.QuizRewardTable);
        }
        else
        {
            m_isUpdate = false;
        }
    }

    /// <summary>
    /// Profile item loader in the common pattern; m_ProfileItemInfo is what the ProfileItemTable
    /// case of GetABInfoDic reads.
    /// </summary>
    IEnumerator Co_LoadItemTable_ProfileItemTable(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            m_ProfileItemInfo = BinaryDataReader.ProfileItemInfo;
        }
        catch (Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_LoadItemTable_ProfileItemTable(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_LoadItemTable_ProfileItemTable Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.ProfileItemTable);
        }
        else
        {
            m_isUpdate = false;
        }
    }

    /// <summary>
    /// Family profile item loader in the common pattern.
    /// </summary>
    IEnumerator Co_LoadItemTable_FamProfileItemTable(bool _reLoad)
    {
        m_isLoad = true;
        StartCoroutine(Co_Load(_reLoad));
        while (m_isLoad)
        {
            yield return null;
        }

        try
        {
            m_FamProfileItemInfo = BinaryDataReader.FamProfileItemInfo;
        }
        catch (Exception e)
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
            StartCoroutine(Co_LoadItemTable_FamProfileItemTable(true));

            if (!PlayerInfo.Inst.m_isLive)
            {
                UIManager.Inst.Popup_OK("Co_LoadItemTable_FamProfileItemTable Error", 0, 150, null);
            }
            yield break;
        }
        if (_reLoad)
        {
            WriteTable(TableType.FamProfileItemTable);
        }
        else
        {
            m_isUpdate = false;
        }
    }

    /// <summary>
    /// Fills m_Str for the loaders: with _reLoad false and a saved file present it decrypts that
    /// file, otherwise it downloads m_Path. m_isLoad is cleared only at the end, so a waiting
    /// loader resumes only after m_Str is set.
    /// </summary>
    IEnumerator Co_Load(bool _reLoad)
    {
        if (!_reLoad && File.Exists(m_SavePath))
        {
            FileStream file = new FileStream(m_SavePath, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(file, true);
            m_Str = sr.ReadToEnd();
            try
            {
                // Decrypted with m_Password, which SetType took from the version list.
                m_Str = DecryptString(m_Str ,m_Password);
			}
			catch
			{
				// As in ReadLocal, the version list file is deleted and the logo scene is
				// scheduled; m_isLoad is still cleared below, so the waiting loader resumes with
				// the text as read.
				string _fileName = GetSavePath(TableType.UpdateTable);
				
				if ( File.Exists(_fileName) ) {
					File.Delete ( _fileName ); 
				}
				
                ErrorTable();
			}
            sr.Close();
            file.Close();
        }
        else
        {
            // Reached on reload or when no saved file exists; the loaders save the downloaded text
            // only when _reLoad is true.
            WWW www = new WWW(AntiCache.URLAntiCacheRandomizer(m_Path));
            yield return www;
            if (www.error != null)
            {
                ErrorPopup.PopupWWW(www.error, m_Path);
                DEBUG.Log(www.error + m_Path);
                // The retry is a new coroutine and m_isLoad stays true, so the waiting loader
                // keeps waiting for it.
                StartCoroutine(Co_Load(_reLoad));
                yield break;
            }
            m_Str = www.text;
            www.Dispose();
        }
        // This is the signal the loaders' wait loops are polling for.
        m_isLoad = false;
    }

    /// <summary>
    /// Loader for types without their own coroutine: downloads m_Path and saves it encrypted under
    /// m_Type's save path.
    /// </summary>
    IEnumerator Co_LoadAndSave()
    {
        m_isUpdate = true;

        WWW www = new WWW(AntiCache.URLAntiCacheRandomizer(m_Path));
        yield return www;
        if (www.error != null)
        {
            ErrorPopup.PopupWWW(www.error, m_Path);
            DEBUG.Log(www.error + m_Path);
            StartCoroutine(Co_LoadAndSave());
            yield break;
        }
        m_Str = www.text;
        www.Dispose();
        WriteTable(m_Type);
        m_isUpdate = false;
    }
    /// <summary>
    /// Prepares the shared fields for one table: clears m_Str and sets type, server URL, save path
    /// and password. Every loader reads these after it yields, so SetType for another table must
    /// not run until the current load is finished.
    /// </summary>
    private void SetType(TableType _type)
    {
        m_Str = string.Empty;
        m_Type = _type;
        m_Path = GetServerPath(_type);
        m_SavePath = GetSavePath(_type);
        m_Password = m_UpdateTableVersion.ContainsKey(_type) ? m_UpdateTableVersion[_type].EncryptPassword : string.Empty;
    }

    /// <summary>
    /// 퀴즈 테이블 읽기용
    /// </summary>
    /// <returns></returns>
    public IEnumerator QuizTableLoadAll()
    {
		// Loads the five quiz-related tables one after another, each from its saved copy when the
		// version list marks it complete and from the server otherwise. yield return
		// StartCoroutine waits for each loader, but a retry that a loader starts after a failure
		// runs as a separate coroutine and is not waited for.
		TableType temp_Type = TableType.IQTowerTable;

		SetType(temp_Type);
	
		// Example: an entry with IsUpdateComplete true gives false (read the saved copy); a
		// missing or outdated entry gives true (download and save).
		bool temp_isLoad = !(m_UpdateTableVersion.ContainsKey(temp_Type) && m_UpdateTableVersion[temp_Type].IsUpdateComplete);
	
		yield return StartCoroutine(Co_IQTowerTable(temp_isLoad));


		temp_Type = TableType.QuizTable;
	
		SetType(temp_Type);
	
		temp_isLoad = !(m_UpdateTableVersion.ContainsKey(temp_Type) && m_UpdateTableVersion[temp_Type].IsUpdateComplete);
	
		yield return StartCoroutine(Co_QuizTable(temp_isLoad));


		temp_Type = TableType.IQTowerRewardTable;
		
		SetType(temp_Type);
		
		temp_isLoad = !(m_UpdateTableVersion.ContainsKey(temp_Type) && m_UpdateTableVersion[temp_Type].IsUpdateComplete);
		
		yield return StartCoroutine(Co_IQTowerRewardTable(temp_isLoad));


		temp_Type = TableType.QuizChanceTable;
		
		SetType(temp_Type);
		
		temp_isLoad = !(m_UpdateTableVersion.ContainsKey(temp_Type) && m_UpdateTableVersion[temp_Type].IsUpdateComplete);
		
		yield return StartCoroutine(Co_QuizChanceTable(temp_isLoad));

        
		temp_Type = TableType.QuizRewardTable;
		
		SetType(temp_Type);
		
		temp_isLoad = !(m_UpdateTableVersion.ContainsKey(temp_Type) && m_UpdateTableVersion[temp_Type].IsUpdateComplete);
		
		yield return StartCoroutine(Co_QuizRewardTable(temp_isLoad));
    }

    /// <summary>
    /// 디제이 대회가 끝나면 퀴즈 관련 테이블 클리어 
    /// </summary>
    public void RemoveQuizTable()
    {
        // Clears and drops the IQ tower, quiz and IQ tower reward tables; m_QuizChanceTable and
        // m_QuizRewardTable are kept, so FindQuizRewardData still works afterwards. Code that
        // reads the dropped tables, including the IQTowerTable case of GetABInfoDic, then finds
        // null fields.
        if(m_IQTowerTable!=null)
        m_IQTowerTable.Clear();
        m_IQTowerTable=null;

        if (m_QuizTable != null)
        m_QuizTable.Clear();
        m_QuizTable=null;
        
        if(m_IQTowerRewardTable!=null)
        m_IQTowerRewardTable.Clear();
        m_IQTowerRewardTable=null;
    }
    
    /// <summary>
    /// Parses one version list into m_UpdateTableVersion. The server pass (_isServer true) creates
    /// entries and sets UpdateVersion and password; the saved pass only updates existing entries,
    /// setting CurrentVersion and IsUpdateComplete, so the server pass must come first. Rows naming
    /// an unknown table are skipped; a missing Version or Encrypt element or a non-numeric version
    /// throws to the caller.
    /// </summary>
    public void ReadUpdateTable(string _Text, bool _isServer)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(_Text);

        XmlElement rootElement = doc["Sheet1"];

        foreach (XmlElement element in rootElement.ChildNodes)
        {
            TableType key = TableType.UpdateTable;
            try
            {
                // TableName is parsed as an enum name; Enum.Parse also accepts a numeric string,
                // and any parse failure sends the row to the catch.
                key = (TableType)(int)System.Enum.Parse(typeof(TableType), element["TableName"].InnerText);
            }
            catch
            {
                continue;
            }

            if (_isServer)
            {
                if (!m_UpdateTableVersion.ContainsKey(key))
                {
                    UpdateDate _data = new UpdateDate();
                    m_UpdateTableVersion.Add(key, _data);
                }
            }
            else
            {
                // Rows in the saved list for tables the server no longer lists are ignored.
                if (!m_UpdateTableVersion.ContainsKey(key))
                    continue;
            }

            if (_isServer)
            {
                m_UpdateTableVersion[key].UpdateVersion = int.Parse(element["Version"].InnerText);
                m_UpdateTableVersion[key].EncryptPassword = element["Encrypt"].InnerText;
            }
            else
            {
                m_UpdateTableVersion[key].CurrentVersion = int.Parse(element["Version"].InnerText);
                // Example: UpdateVersion 12 from the server and CurrentVersion 12 here give true;
                // any difference, in either direction, gives false.
                m_UpdateTableVersion[key].IsUpdateComplete = 
                    (m_UpdateTableVersion[key].UpdateVersion == m_UpdateTableVersion[key].CurrentVersion);
            }
            


            // The item table row also drives the face entry, which shares its server file: both
            // get the same version and password, which is how the face file written by
            // Co_LoadItemTable_Parts can be decrypted.
            if (key == TableType.LBM_ItemTable)
            {
                if (!m_UpdateTableVersion.ContainsKey(TableType.LBM_ItemTable_Face))
                {
                    UpdateDate _data = new UpdateDate();
                    m_UpdateTableVersion.Add(TableType.LBM_ItemTable_Face, _data);
                }
                if (_isServer)
                {
                    m_UpdateTableVersion[TableType.LBM_ItemTable_Face].UpdateVersion = int.Parse(element["Version"].InnerText);
                    m_UpdateTableVersion[TableType.LBM_ItemTable_Face].EncryptPassword = element["Encrypt"].InnerText;
                }
                else
                {
                    m_UpdateTableVersion[TableType.LBM_ItemTable_Face].CurrentVersion = int.Parse(element["Version"].InnerText);
                    // Compared using the item table's own versions, which hold the same numbers
                    // because both entries are set from this row.
                    m_UpdateTableVersion[TableType.LBM_ItemTable_Face].IsUpdateComplete =
                        (m_UpdateTableVersion[key].UpdateVersion == m_UpdateTableVersion[key].CurrentVersion);
                }
            }
        }
    }

    /// <summary>
    /// Parses the item animation list into entries keyed by TableName. A duplicate name throws
    /// ArgumentException and a missing element throws NullReferenceException; Co_ItemAniTable
    /// catches both, deletes the saved list and reloads.
    /// </summary>
    public Dictionary<string, ItemAnimationTable> ReadItemAniTable(string _text)
    {
		XmlDocument doc = new XmlDocument();
        doc.LoadXml(_text);
        XmlElement rootElement = doc["Sheet1"];
		Dictionary<string, ItemAnimationTable> datas = new Dictionary<string, ItemAnimationTable>();
		foreach (XmlElement element in rootElement.ChildNodes)
        {
			ItemAnimationTable data = new ItemAnimationTable();
			data.TableName = element["TableName"].InnerText;
			data.Version = int.Parse(element["Version"].InnerText);
			data.SavePath = element["SavePath"].InnerText;
			data.EncryptPassword = element["Encrypt"].InnerText;
			datas.Add(data.TableName, data);
        }
		return datas;
    }

    /// <summary>
    /// Like ReadItemAniTable, with an extra numeric ID per row.
    /// </summary>
    public Dictionary<string, RareAnimationTable> ReadRareAniListTable(string _text)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(_text);
        XmlElement rootElement = doc["Sheet1"];
        Dictionary<string, RareAnimationTable> datas = new Dictionary<string, RareAnimationTable>();
        foreach (XmlElement element in rootElement.ChildNodes)
        {
            RareAnimationTable data = new RareAnimationTable();
            data.ID = int.Parse(element["ID"].InnerText);
            data.TableName = element["TableName"].InnerText;
            data.Version = int.Parse(element["Version"].InnerText);
            data.SavePath = element["SavePath"].InnerText;
            data.EncryptPassword = element["Encrypt"].InnerText;
            datas.Add(data.TableName, data);
        }
        return datas;
    }

    /// <summary>
    /// Writes the list as a Sheet1 root with one Item per table holding TableName and Version, the
    /// layout ReadUpdateTable reads back; no password is written and the file is not encrypted.
    /// </summary>
    private void WriteUpdateTable(Dictionary<TableType, UpdateDate> _tableVersion, string _FilePath)
    {
        XmlDocument doc = new XmlDocument();
        XmlElement element = doc.CreateElement("Sheet1");
        doc.AppendChild(element);
        var value = _tableVersion.GetEnumerator();
        while (value.MoveNext())
        {
            XmlElement temp = doc.CreateElement("Item");

            XmlElement temp_TableName = doc.CreateElement("TableName");
            // The enum name is written so that Enum.Parse in ReadUpdateTable can read it back.
            temp_TableName.InnerText = Enum.GetName(typeof(TableType), value.Current.Key);
            temp.AppendChild(temp_TableName);

            XmlElement temp_Version = doc.CreateElement("Version");
            // The server version is stored, and it becomes CurrentVersion on the next read.
            temp_Version.InnerText = value.Current.Value.UpdateVersion.ToString();
            temp.AppendChild(temp_Version);

            element.AppendChild(temp);
        }
        doc.Save(_FilePath);
    }

    /// <summary>
    /// Writes m_FaceTable back in the item-table row layout so the face table has its own saved
    /// file. Every row gets ePart FACE and its version, path and preload flag from the array's
    /// first bundle; the naming fields depend on the array length and on PremiumFace. The text is
    /// encrypted with m_Password, and the busy flag is cleared at the end.
    /// </summary>
    private void WriteFaceABTable(Dictionary<string, ABInfo_Face[]> _table, string _FilePath)
    {
        DEBUG.Log("얼굴 테이블 저장시작");

        XmlDocument doc = new XmlDocument();
        XmlElement element = doc.CreateElement("Sheet1");
        doc.AppendChild(element);

        var temp_Enum = _table.GetEnumerator();
        while (temp_Enum.MoveNext())
        {
            ABInfo_Face[] temp_ABInfo = temp_Enum.Current.Value;

            // One bundle: the asset name goes in strFileName and all texture fields stay empty.
            if (temp_ABInfo.Length == 1)
            {
                XmlElement temp_Item = doc.CreateElement("Item");
                XmlElement temp_ePart = doc.CreateElement("ePart");
                temp_ePart.InnerText = "FACE";
                temp_Item.AppendChild(temp_ePart);
                XmlElement temp_AniName = doc.CreateElement("AniFilename");
                temp_AniName.InnerText = string.Empty;
                temp_Item.AppendChild(temp_AniName);
                XmlElement temp_FileName = doc.CreateElement("strFileName");
                temp_FileName.InnerText = temp_ABInfo[0].AssetName;
                temp_Item.AppendChild(temp_FileName);
                XmlElement temp_Version = doc.CreateElement("Version");
                temp_Version.InnerText = temp_ABInfo[0].Version.ToString();
                temp_Item.AppendChild(temp_Version);
                XmlElement temp_Path = doc.CreateElement("Path");
                // Path is the bundle path with the asset name removed, e.g. a/b/face01 gives a/b/;
                // Replace removes every occurrence, including one inside a folder name.
                temp_Path.InnerText = temp_ABInfo[0].Path.Replace(temp_ABInfo[0].AssetName, string.Empty); 
                temp_Item.AppendChild(temp_Path);
                XmlElement temp_PreLoad = doc.CreateElement("Preload");
                // Preload is written as 1 or left empty.
                if (temp_ABInfo[0].IsPreLoad)
                {
                    temp_PreLoad.InnerText = "1";
                }
                else
                {
                    temp_PreLoad.InnerText = string.Empty;
                }
                temp_Item.AppendChild(temp_PreLoad);
                XmlElement temp_Facial_Texture = doc.CreateElement("Facial_Texture");
                temp_Facial_Texture.InnerText = string.Empty;
                temp_Item.AppendChild(temp_Facial_Texture);
                XmlElement temp_PremiumFace_AniType = doc.CreateElement("PremiumFace_AniType");
                temp_PremiumFace_AniType.InnerText = string.Empty;
                temp_Item.AppendChild(temp_PremiumFace_AniType);
                XmlElement temp_PremiumFace_Texture = doc.CreateElement("PremiumFace_Texture");
                temp_PremiumFace_Texture.InnerText = string.Empty; 
                temp_Item.AppendChild(temp_PremiumFace_Texture);

                element.AppendChild(temp_Item);
            }
            else
            {
                // Several bundles; an empty array also ends up here and throws at index 0.
                XmlElement temp_Item = doc.CreateElement("Item");
                XmlElement temp_ePart = doc.CreateElement("ePart");
                temp_ePart.InnerText = "FACE";
                temp_Item.AppendChild(temp_ePart);
                string temp_Key = temp_Enum.Current.Key;
                // A premium face puts the key in strFileName; otherwise the key goes in
                // AniFilename.
                if (temp_ABInfo[0].PremiumFace != string.Empty)
                {
                    XmlElement temp_AniName = doc.CreateElement("AniFilename");
                    temp_AniName.InnerText = string.Empty;
                    temp_Item.AppendChild(temp_AniName);
                    XmlElement temp_FileName = doc.CreateElement("strFileName");
                    temp_FileName.InnerText = temp_Key;
                    temp_Item.AppendChild(temp_FileName);
                }
                else
                {
                    XmlElement temp_AniName = doc.CreateElement("AniFilename");
                    temp_AniName.InnerText = temp_Key;
                    temp_Item.AppendChild(temp_AniName);
                    XmlElement temp_FileName = doc.CreateElement("strFileName");
                    temp_FileName.InnerText = string.Empty;
                    temp_Item.AppendChild(temp_FileName);
                }
                XmlElement temp_Version = doc.CreateElement("Version");
                temp_Version.InnerText = temp_ABInfo[0].Version.ToString();
                temp_Item.AppendChild(temp_Version);
                XmlElement temp_Path = doc.CreateElement("Path");
                temp_Path.InnerText = temp_ABInfo[0].Path.Replace(temp_ABInfo[0].AssetName, string.Empty); 
                temp_Item.AppendChild(temp_Path);
                XmlElement temp_PreLoad = doc.CreateElement("Preload");
                if (temp_ABInfo[0].IsPreLoad)
                {
                    temp_PreLoad.InnerText = "1";
                }
                else
                {
                    temp_PreLoad.InnerText = string.Empty;
                }
                temp_Item.AppendChild(temp_PreLoad);

                // Premium rows list all asset names joined by slashes, e.g. p_a/p_b/p_c.
                if (temp_ABInfo[0].PremiumFace != string.Empty)
                {
                    XmlElement temp_Facial_Texture = doc.CreateElement("Facial_Texture");
                    temp_Facial_Texture.InnerText = string.Empty;
                    temp_Item.AppendChild(temp_Facial_Texture);
                    XmlElement temp_PremiumFace_AniType = doc.CreateElement("PremiumFace_AniType");
                    temp_PremiumFace_AniType.InnerText = temp_ABInfo[0].PremiumFace;
                    temp_Item.AppendChild(temp_PremiumFace_AniType);
                    XmlElement temp_PremiumFace_Texture = doc.CreateElement("PremiumFace_Texture");
                    string temp_FileNames = temp_ABInfo[0].AssetName;
                    for (int i = 1; i < temp_ABInfo.Length; i++)
                    {
                        temp_FileNames += string.Format("/{0}", temp_ABInfo[i].AssetName);
                    }
                    temp_PremiumFace_Texture.InnerText = temp_FileNames; 
                    temp_Item.AppendChild(temp_PremiumFace_Texture);
                }
                else
                {
                    // Non-premium rows store each asset name with the key removed, e.g. key f01
                    // with assets f01_a and f01_b gives _a/_b.
                    XmlElement temp_Facial_Texture = doc.CreateElement("Facial_Texture");
                    //temp_Facial_Texture 만들기 
                    string temp_FileNames = temp_ABInfo[0].AssetName.Replace(temp_Key, string.Empty); 
                    for (int i = 1; i < temp_ABInfo.Length; i++)
                    {
                        temp_FileNames += string.Format("/{0}", temp_ABInfo[i].AssetName.Replace(temp_Key, string.Empty));
                    }
                    temp_Facial_Texture.InnerText = temp_FileNames;
                    temp_Item.AppendChild(temp_Facial_Texture);
                    XmlElement temp_PremiumFace_AniType = doc.CreateElement("PremiumFace_AniType");
                    temp_PremiumFace_AniType.InnerText = string.Empty;
                    temp_Item.AppendChild(temp_PremiumFace_AniType);
                    XmlElement temp_PremiumFace_Texture = doc.CreateElement("PremiumFace_Texture");
                    temp_PremiumFace_Texture.InnerText = string.Empty;
                    temp_Item.AppendChild(temp_PremiumFace_Texture);
                }
                element.AppendChild(temp_Item);
            }
        }

        // Saved through writeStringToFile, so the face file is encrypted with the current
        // m_Password.
        writeStringToFile(doc.InnerXml, _FilePath);
        m_isUpdate = false;

        DEBUG.Log("얼굴 테이블 저장완료");
    }

    /// <summary>
    /// Looks up a balloon by id; an unknown id is logged and returns null.
    /// </summary>
    public BalloonInfo GetBalloonInfo(int _id)
    {
        if (m_BalloonTable.ContainsKey(_id))
        {
            return m_BalloonTable[_id];
        }
        else
        {
            DEBUG.Log("해당하는 ID의 아이템이 없습니다.(GetBalloonInfo)");
            return null;
        }
    }
    /// <summary>
    /// Returns the brooch for _id or, when it is absent, the entry with id 9000001; if that entry
    /// is absent too, the indexer throws KeyNotFoundException.
    /// </summary>
    public ABInfo GetBroochABInfo(int _id)
    {
        if (m_BroochTable.ContainsKey(_id))
        {
            return m_BroochTable[_id];
        }
        
        return m_BroochTable[9000001];
    }
    /// <summary>
    /// Same lookup keyed by the enum's integer value.
    /// </summary>
    public ABInfo GetBroochABInfo(BroochType _type)
    {
        int _id=(int)_type;
        if (m_BroochTable.ContainsKey(_id))
        {
           return m_BroochTable[_id];
        }
        
        return m_BroochTable[9000001];
    }
    /// <summary>
    /// Linear search for the first balloon whose Acc_ID matches, in dictionary enumeration order;
    /// null when none matches.
    /// </summary>
    public BalloonInfo GetBalloonInfo_AccID(int _id)
    {
        var value = m_BalloonTable.Values.GetEnumerator();
        while (value.MoveNext())
        {
            if (value.Current.Acc_ID == _id)
            {
                return value.Current;
            }
        }

        DEBUG.Log("해당하는 Acc_ID의 아이템이 없습니다.(GetBalloonInfo_AccID)");
        return null;
    }

    /// <summary>
    /// Encrypts text with Rijndael: the text is taken as UTF-16 bytes, key and IV come from
    /// PasswordDeriveBytes, and the cipher bytes are returned as Base64. DecryptString undoes each
    /// step, so both must keep the same encoding, salt rule and key sizes.
    /// </summary>
    private string EncryptString(string InputText, string Password)
    {
        RijndaelManaged RijndaelCipher = new RijndaelManaged();
        byte[] PlainText = System.Text.Encoding.Unicode.GetBytes(InputText);
        // The salt is the ASCII form of the password's length, e.g. a 12-character password gives
        // the two bytes of the text 12.
        byte[] Salt = Encoding.ASCII.GetBytes(Password.Length.ToString());
        PasswordDeriveBytes SecretKey = new PasswordDeriveBytes(Password, Salt);
        // The first 32 derived bytes form the 256-bit key and the next 16 the IV, so the same
        // password always gives the same key and IV.
        ICryptoTransform Encryptor = RijndaelCipher.CreateEncryptor(SecretKey.GetBytes(32), SecretKey.GetBytes(16));
        MemoryStream memoryStream = new MemoryStream();
        CryptoStream cryptoStream = new CryptoStream(memoryStream, Encryptor, CryptoStreamMode.Write);
        cryptoStream.Write(PlainText, 0, PlainText.Length);
        // FlushFinalBlock writes the padded last block before the buffer is read.
        cryptoStream.FlushFinalBlock();
        byte[] CipherBytes = memoryStream.ToArray();
        memoryStream.Close();
        cryptoStream.Close();
        string EncryptedData = Convert.ToBase64String(CipherBytes);
        return EncryptedData;
    }

    /// <summary>
    /// Inverse of EncryptString for text it produced with the same password; the plaintext is read
    /// as UTF-16. Invalid Base64 throws FormatException and a wrong password usually throws
    /// CryptographicException on the padding, which the callers' catch blocks handle.
    /// </summary>
    private string DecryptString(string InputText, string Password)
    {
        RijndaelManaged RijndaelCipher = new RijndaelManaged();
        byte[] EncryptedData = Convert.FromBase64String(InputText);
        byte[] Salt = Encoding.ASCII.GetBytes(Password.Length.ToString());
        PasswordDeriveBytes SecretKey = new PasswordDeriveBytes(Password, Salt);
        ICryptoTransform Decryptor = RijndaelCipher.CreateDecryptor(SecretKey.GetBytes(32), SecretKey.GetBytes(16));
        MemoryStream memoryStream = new MemoryStream(EncryptedData);
        CryptoStream cryptoStream = new CryptoStream(memoryStream, Decryptor, CryptoStreamMode.Read);
        string value;
        using (var reader = new StreamReader(cryptoStream, System.Text.Encoding.Unicode))
        {
            value = reader.ReadToEnd();
        }
        memoryStream.Close();
        cryptoStream.Close();
        return value;
    }

    /// <summary>
    /// Writes str through BinaryWriter, which stores a length prefix followed by UTF-8 bytes,
    /// without encryption; FileMode.Create overwrites the file.
    /// </summary>
    public void writeBinary(string str, string filePath)
    {
        FileStream file = new FileStream(filePath, FileMode.Create, FileAccess.Write);
        StreamWriter w = new StreamWriter(file);
        BinaryWriter binaryWriter = new BinaryWriter(w.BaseStream);
        binaryWriter.Write(str);
        w.Close();
        file.Close();
    }
    
    /// <summary>
    /// Lists the music entries marked isPreLoad, keyed by the music table key rather than by asset
    /// name as GetABInfoDic does.
    /// </summary>
    public Dictionary<string, ABInfo> MusicDown()
    {
        Dictionary<string, ABInfo> m_Check = new Dictionary<string, ABInfo>();
        var value = m_MusicBase.GetEnumerator();
        while(value.MoveNext())
        {
            var v = value.Current;
            if(v.Value.isPreLoad == true)
            {
                m_Check.Add(value.Current.Key, value.Current.Value.ABInfo);
            }
        }
        return m_Check;
    }
    /// <summary>
    /// Encrypts str with the current m_Password and overwrites filePath; every table save goes
    /// through here, so the password must match the one later used to read the file.
    /// </summary>
    public void writeStringToFile(string str, string filePath)
    {
        FileStream file = new FileStream(filePath, FileMode.Create, FileAccess.Write);
        StreamWriter w = new StreamWriter(file);
        string temp_data = EncryptString(str , m_Password);
        w.Write(temp_data);
        w.Close();
        file.Close();
    }

    /// <summary>
    /// Joins filename onto the persistent data folder and rejects names that resolve outside it:
    /// sub/t.bin is accepted, while ../x throws ArgumentException. The joined path is returned, not
    /// the normalized full path.
    /// </summary>
    public string pathForSaveFile(string filename)
    {
        string filePath = string.Format("{0}/{1}", Application.persistentDataPath, filename);
        // The base is normalized and stripped of trailing separators so that the prefix test
        // compares paths in the same form.
        string basePath = Path.GetFullPath(string.Format("{0}/", Application.persistentDataPath))
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        string fullPath = Path.GetFullPath(filePath);
        // Requiring a separator after the base keeps a sibling folder whose name merely starts
        // with the data folder's name, such as app2 next to app, from passing.
        if (fullPath != basePath && !fullPath.StartsWith(basePath + Path.DirectorySeparatorChar, StringComparison.Ordinal))
        {
            throw new ArgumentException("Save path is outside the data folder: " + filename);
        }
        return filePath;
    }
    /// <summary>
    /// Server URL for a data table file under Server.Inst.AssetURL, with the same fixed folder
    /// segment on every platform.
    /// </summary>
    public string pathForSeverFile(string filename)
    {
        return string.Format("{0}/lovebeatm/android/datatable/{1}", Server.Inst.AssetURL, filename).ToString();
    }
    /// <summary>
    /// Keynote files sit one folder above the data tables and get a .bytes suffix.
    /// </summary>
    public string pathForServerFile_Keynote(string filename)
    {
        return string.Format("{0}/lovebeatm/android/{1}.bytes", Server.Inst.AssetURL, filename);
    }
    /// <summary>
    /// Save path built from the type's fixed local file name.
    /// </summary>
    private string GetSavePath(TableType _type)
    {
        return pathForSaveFile(GetFileName_Save(_type));
    }
    private string GetSavePath(string path)
    {
        return pathForSaveFile(path);
    }
    /// <summary>
    /// Spaces are stripped from the whole URL, including any in AssetURL.
    /// </summary>
    private string GetServerPath(TableType _type)
    {
        return pathForSeverFile(GetFileName(_type)).Replace(" ", string.Empty);
    }
    
    /// <summary>
    /// Server file name per table type; LBM_ItemTable_Face shares the item table's file, and an
    /// unlisted type is logged and gets an empty name.
    /// </summary>
    private string GetFileName(TableType _type)
    {
        switch (_type)
        {
            case TableType.UpdateTable: return "updatetable.xml";
            case TableType.AbusiveLang : return "abusivelang.xml";
            case TableType.AbusiveName: return "abusivename.xml";
            case TableType.AniTable: return "anitable.xml";
            case TableType.AniTable_Normal: return "anitable_normal.xml";
            case TableType.AttendanceTable: return "attendancetable.xml";
            case TableType.BalloonTable: return "balloontable.xml";
            case TableType.CashTable: return "cashtable.xml";
            case TableType.Classic_Tutorial: return "classic_tutorial.xml";
            case TableType.DanceABTable: return "danceabtable.xml";
            case TableType.CouplePoseTable: return "coupleposetable.xml";
            case TableType.DanceTable_69: return "dancetable_69.xml";
            case TableType.DanceTable_87: return "dancetable_87.xml";
            case TableType.DanceTable_106: return "dancetable_106.xml";
            case TableType.DanceTable_128: return "dancetable_128.xml";
            case TableType.DanceTable_155: return "dancetable_155.xml";
            case TableType.DanceTable_192: return "dancetable_192.xml";
            case TableType.DanceTable_Gender: return "dancetable_gender.xml";
            case TableType.DanceTable_Rank: return "dancetable_rank.xml";
            case TableType.DanceTable_SMTB: return "dancetable_smtb.xml";
            case TableType.inventoryslottable: return "inventoryslottable.xml";
            case TableType.DeviceAudioLatency: return "deviceaudiolatency.xml";
            case TableType.EmotionAnimationTable: return "emotionanimationtable.xml";
            case TableType.EmotionTable: return "emotiontable.xml";
            case TableType.FacialAniTable: return "facialanitable.xml";
            case TableType.FamLevelTable: return "famleveltable.xml";
            case TableType.FilteringStr: return "filteringstr.xml";
            case TableType.KeynoteTable_Classic: return "keynotetable_classic.xml";
            case TableType.KeyPatternTable_4Key: return "keypatterntable_4key.xml";
            case TableType.LBM_GeneralItemTable: return "lbm_generalitemtable.xml";
            case TableType.CoupleTable: return "lbm_itemtable_couple.xml";
            case TableType.LBM_ItemTable: return "lbm_itemtable.xml";
            case TableType.LBM_ItemTable_Acc: return "lbm_itemtable_acc.xml";
            case TableType.LBM_ItemTable_Fam: return "lbm_itemtable_fam.xml";
            case TableType.LBM_ItemTable_Set: return "lbm_itemtable_set.xml";
            case TableType.LBM_ItemTable_Face: return "lbm_itemtable.xml";
            case TableType.LevelTable: return "leveltable.xml";
            case TableType.LoadingToolTip: return "loadingtooltip.xml";
            case TableType.MissionTable: return "missiontable.xml";
            case TableType.MusicListTable_Base: return "musiclisttable_base.xml";
            case TableType.MusicListTable_Bubble: return "musiclisttable_bubble.xml";
            case TableType.MusicListTable_Classic: return "musiclisttable_classic.xml";
            case TableType.Notice_LargeTextureTable: return "notice_largetexturetable.xml";
            case TableType.Notice_SmallTextureTable: return "notice_smalltexturetable.xml";
            case TableType.TextureTable: return "texturetable.xml";
            case TableType.packageboxTable: return "packageboxtable.xml";
            case TableType.QuestTable: return "questtable.xml";
            case TableType.RandomboxTable: return "randomboxtable.xml";
            case TableType.StageTable: return "stagetable.xml";
            case TableType.tbl_challenge: return "tbl_challenge.xml";
            case TableType.tbl_challenge_DJ: return "tbl_challenge_dj.xml";
            case TableType.tbl_item_design_item: return "tbl_item_design_item.xml";
            case TableType.tbl_item_design_attr: return "tbl_item_design_attr.xml";
            case TableType.tbl_item_design_reward: return "tbl_item_design_reward.xml";
            case TableType.tbl_item_discountcoupon: return "tbl_item_discountcoupon.xml";
            case TableType.tbl_item_material: return "tbl_item_material.xml";
            case TableType.TextTable: return "texttable.xml";
            case TableType.TutorialBubble: return "tutorialbubble.xml";
            case TableType.TutorialClassic: return "tutorialclassic.xml";
            case TableType.TutorialSync: return "tutorialsync.xml";
            case TableType.TutorialTable: return "tutorialtable.xml";
            case TableType.UITable: return "uitable.xml";
            case TableType.ParticleTable: return "particletable.xml";
            case TableType.WaitingRoomName: return "waitingroomname.xml";
            case TableType.WaitingroomTable: return "waitingroomtable.xml";
            case TableType.DanceTable_Fail: return "dancetable_fail.xml";
            case TableType.DanceTable_Ready: return "dancetable_ready.xml";
            case TableType.ItemAnimationTable: return "itemanimationtable.xml";
            case TableType.SharedTexture: return "sharedtexture.xml";
            case TableType.TextTable_Option: return "texttable_option.xml";
            case TableType.TitleTable: return "titletable.xml";
            case TableType.CoupleLevelTable: return "tbl_couple_level.xml";
            case TableType.CoupleLoveText: return "couple_lovetext.xml";
            case TableType.DanceTable_Bomb: return "dancetable_bomb.xml";
            case TableType.groupanitable: return "groupanitable.xml";
            case TableType.FaceModelTable: return "facemodeltable.xml";
			case TableType.RideFacialAniTable: return "ridefaceanitable.xml";
			case TableType.FacialAniTable_Premium: return "facialanitable_premium.xml";
            case TableType.CollectionTable: return "collection_info.xml";
            case TableType.LimitedTable: return "tbl_limiteditem.xml";
            case TableType.SelectBoxTable: return "selectboxtable.xml";
            case TableType.ModeInfo: return "modeinfo.xml";
            case TableType.Dancetable_Meeting: return "dancetable_meeting.xml";
            case TableType.RareAniTable: return "rareanitable.xml";
            case TableType.MagicCloset_Rare: return "tbl_magiccloset_rare.xml";
            case TableType.MagicCloset_Grade: return "tbl_magiccloset_grade.xml";
            case TableType.SpecialChar: return "specialchar.xml";
            case TableType.Dancetable_Zombie: return "dancetable_zombie.xml";
            case TableType.Rotation_Mode: return "rotation_mode.xml";
            case TableType.Test_Item_List: return "temp_testitemlist.xml";
            case TableType.BroochTable: return "broochtable.xml";
            case TableType.JewelTable: return "jeweltable.xml";
            case TableType.IQTowerTable: return "iqtowertable.xml";
            // The only name here with an upper-case letter; it is requested exactly as written.
            case TableType.QuizTable: return "quizTable.xml";
            case TableType.IQTowerRewardTable: return "tbl_reward_iq.xml";
            case TableType.QuizChanceTable: return "tbl_quiz_chance.xml";
            case TableType.QuizRewardTable: return "tbl_quiz_gameresult_gold.xml";
            case TableType.ProfileItemTable: return "lbm_itemtable_profile.xml";
            case TableType.FamProfileItemTable: return "lbm_itemtable_famprofile.xml";
            default :
            DEBUG.Log("타입오류");
                return string.Empty;
        }
    }

    /// <summary>
    /// Local file name per table type, different from the server name; changing an entry makes the
    /// existing saved copy unreachable, so that table is downloaded again. Unlisted types are
    /// logged and get an empty name.
    /// </summary>
    private string GetFileName_Save(TableType _type)
    {
        switch (_type)
        {
            case TableType.UpdateTable: return "794779416";
            case TableType.AbusiveLang: return "263961740";
            case TableType.AbusiveName: return "477318393";
            case TableType.AniTable: return "778058825"; 
            case TableType.AniTable_Normal: return "670052114";
            case TableType.AttendanceTable: return "554318344";
            case TableType.BalloonTable: return "429784412";
            case TableType.CashTable: return "796447898";
            case TableType.Classic_Tutorial: return "589601891";
            case TableType.DanceABTable: return "842928664";
            case TableType.CouplePoseTable: return "098612341";
            case TableType.DanceTable_69: return "885837573";
            case TableType.DanceTable_87: return "206680309";
            case TableType.DanceTable_106: return "201723618";
            case TableType.DanceTable_128: return "257782355";
            case TableType.DanceTable_155: return "229097636";
            case TableType.DanceTable_192: return "779909378";
            case TableType.DanceTable_Gender: return "222128861";
            case TableType.DanceTable_Rank: return "153381683";
            case TableType.inventoryslottable: return "354643132";
            case TableType.DanceTable_SMTB: return "687465165";
            case TableType.DeviceAudioLatency: return "486726421";
            case TableType.EmotionAnimationTable: return "381546324";	
            case TableType.EmotionTable: return "550733494";
            case TableType.FacialAniTable: return "553073669";
            case TableType.FamLevelTable: return "498591339";
            case TableType.FilteringStr: return "733490910";
            case TableType.KeynoteTable_Classic: return "415230722";
            case TableType.KeyPatternTable_4Key: return "637694175";
            case TableType.LBM_GeneralItemTable: return "876796444";
            case TableType.CoupleTable: return "884562118";
            case TableType.LBM_ItemTable: return "626039060";
            case TableType.LBM_ItemTable_Acc: return "846861981";
            case TableType.LBM_ItemTable_Fam: return "157513419";
            case TableType.LBM_ItemTable_Set: return "618090172";
            case TableType.LBM_ItemTable_Face: return "806074382";
            case TableType.LevelTable: return "691017618";
            case TableType.LoadingToolTip: return "582341021";
            case TableType.MissionTable: return "854084524";
            case TableType.MusicListTable_Base: return "295267467";
            case TableType.MusicListTable_Bubble: return "579626138";
            case TableType.MusicListTable_Classic: return "378549775";
            case TableType.Notice_LargeTextureTable: return "454092613";
            case TableType.Notice_SmallTextureTable: return "197832714";
            case TableType.TextureTable: return "1354646546";
            case TableType.packageboxTable: return "701273725";
            case TableType.QuestTable: return "928352601";
            case TableType.RandomboxTable: return "984670931"; 
            case TableType.StageTable: return "739473097";
            case TableType.tbl_challenge: return "817971878";
            case TableType.tbl_challenge_DJ: return "252267871";
            case TableType.tbl_item_design_item: return "310811638";
            case TableType.tbl_item_design_attr: return "326395426";
            case TableType.tbl_item_design_reward: return "938056964";
            case TableType.tbl_item_discountcoupon: return "241496225";
            case TableType.tbl_item_material: return "812363541";
            case TableType.TextTable: return "307851185";
            case TableType.TutorialBubble: return "309355885";
            case TableType.TutorialClassic: return "315791629";
            case TableType.TutorialSync: return "594278492";
            case TableType.TutorialTable: return "688013950";
            case TableType.UITable: return "961644181";
            case TableType.ParticleTable: return "109470415";
            case TableType.WaitingRoomName: return "776961061";
            case TableType.WaitingroomTable: return "913535501";
            case TableType.DanceTable_Fail: return "839935738";
            case TableType.DanceTable_Ready: return "855617479";
            case TableType.ItemAnimationTable: return "846414982";
            case TableType.SharedTexture: return "348737020";
            case TableType.TextTable_Option: return "875368713";
            case TableType.TitleTable: return "343534713";
            case TableType.CoupleLevelTable: return "123128701";
            case TableType.CoupleLoveText: return "654133546";
            case TableType.DanceTable_Bomb: return "324156722";
            case TableType.groupanitable: return "868135546";
            case TableType.FaceModelTable: return "8835155546";
			case TableType.RideFacialAniTable: return "7142372241";
			case TableType.FacialAniTable_Premium: return "850714227088";
            case TableType.CollectionTable: return "25105327088";
            case TableType.LimitedTable: return "72309812093";
            case TableType.SelectBoxTable: return "4312431342";
            case TableType.ModeInfo: return "695494769";
            case TableType.Dancetable_Meeting: return "43157226";
            case TableType.RareAniTable: return "5071470819";
            case TableType.MagicCloset_Rare: return "893205923";
            case TableType.MagicCloset_Grade: return "986133453";
            case TableType.SpecialChar: return "871874212";
            case TableType.Dancetable_Zombie: return "967120344";
            case TableType.Rotation_Mode: return "687651987";
            case TableType.Test_Item_List: return "123098713";
            case TableType.BroochTable: return "18020630";
            case TableType.JewelTable: return "987561687";
            case TableType.IQTowerTable: return "67156488138";
            case TableType.QuizTable: return "356748852133";
            case TableType.IQTowerRewardTable: return "2874665244369";
            case TableType.QuizChanceTable: return "58335711897652";
            case TableType.QuizRewardTable: return "889634713255756";
            case TableType.ProfileItemTable: return "7842165464321321";
            case TableType.FamProfileItemTable: return "21548496987894684";
            default:
                DEBUG.Log("타입오류");
                return string.Empty;
        }
    }
    /// <summary>
    /// Returns a reversed copy and leaves the input unchanged, e.g. {1,2,3} gives {3,2,1}.
    /// </summary>
    private byte[] InverseOrder(byte[] _taget)
    {
        byte[] result = new byte[_taget.Length];
        int count = _taget.Length;
        for (int i =0; i < count; i++)
        {
            result[i] = _taget[count - i - 1];
        }
        return result;
    }
    /// <summary>
    /// Reverses the data, treats the first 2 × name-length bytes as filler and rebuilds the rest
    /// from two blocks whose split point comes from the data length and the name length. The name
    /// needs at least two characters: with one, vStrLength / 2 is 0 and the division throws.
    /// </summary>
    private byte[] DecryptByteData(byte[] encryptedData, string fileName)
    {
        encryptedData = InverseOrder(encryptedData);

        string vString = fileName;
        int vStrLength = vString.Length;
        int vSpecialByteLength = vStrLength * 2;
        int vFileByteLength = encryptedData.Length;
        int vResultByteLength = vFileByteLength - vSpecialByteLength;

        byte[] vReturnByte = new byte[vResultByteLength];

        // Integer arithmetic, left to right. Example: 108 input bytes and a 4-character name give
        // 8 filler bytes, 100 result bytes and a term of (100 / 10) / (4 / 2) * 9 = 45.
        int vSeparationTerm = (vResultByteLength / 10) / (vStrLength / 2) * (vStrLength * 2 + 1);

        int vDataEndPos = vResultByteLength - 1;
        int vFirstDataEndPos = vDataEndPos - vSeparationTerm + 1;
        int vSecondDataStartPos = vFirstDataEndPos + vSpecialByteLength;
        int vSaveFirstValueCount = 0;
        int vSaveSecondValueCount = 0;

        // Continuing the example: result bytes 0 to 44 come from reversed positions 63 to 107 and
        // bytes 45 to 99 from positions 8 to 62, so reversed positions 0 to 7 are dropped.
        for (int i = 0; i < vResultByteLength; i++)
        {
            if (i < vSeparationTerm)
            {
                vReturnByte[i] = encryptedData[i + vSecondDataStartPos];
                vSaveFirstValueCount += 1;
            }
            else
            {
                vReturnByte[i] = encryptedData[i - vSeparationTerm + vSpecialByteLength];
                vSaveSecondValueCount += 1;
            }
        }

        return vReturnByte;
    }
    /// <summary>
    /// Reverses the data, then builds an output 2 × name-length bytes longer: random filler first,
    /// then the data from the split term onward, then the data before it. The name needs at least
    /// two characters, as in DecryptByteData.
    /// </summary>
    private byte[] EncyptedByteData(byte[] _encryptedData, string _fileName)
    {
        byte[] encrytedData = InverseOrder(_encryptedData);
        string _encodedFilename = _fileName;
        int _encodedFilenameLength = _encodedFilename.Length;

        int _specialByteLength = _encodedFilenameLength * 2;
        byte[] _specialByte = new byte[_specialByteLength];

        int i;
        for (i = 0; i < _specialByteLength; i++)
        {
            // Range(0, 256) with int arguments excludes 256, so each filler byte is 0 to 255 and
            // Convert.ToByte cannot overflow.
            _specialByte[i] = Convert.ToByte(UnityEngine.Random.Range(0, 256));
        }

        int _fileByteLength = encrytedData.Length;
        int _resultByteLength = _fileByteLength + _specialByteLength;
        byte[] _returnByte = new byte[_resultByteLength];
        // Example: 100 data bytes and a 4-character name give a term of (100 / 10) / 2 * 9 = 45
        // and a first-block end of 99 - 45 + 1 + 8 = 63.
        int _seperationTerm = (_fileByteLength / 10) / (_encodedFilenameLength / 2) * (_encodedFilenameLength * 2 + 1);

        int _dataEndPos = _fileByteLength - 1;
        int _firstDataEndPos = _dataEndPos - _seperationTerm + 1 + _specialByteLength;

        int _saveFirstValuteCount = 0;
        int _saveSpecialValuteCount = 0;
        int _saveSecondValuteCount = 0;

        // Continuing the example: output bytes 0 to 7 are filler, 8 to 62 hold reversed bytes 45
        // to 99, and 63 to 107 hold reversed bytes 0 to 44.
        for (i = 0; i < _resultByteLength; i++)
        {
            if (i < _specialByteLength)
            {
                _returnByte[i] = _specialByte[i];
                _saveFirstValuteCount += 1;
            }
            else if (i >= _specialByteLength && i < _firstDataEndPos)
            {
                _returnByte[i] = encrytedData[_seperationTerm + (i - _specialByteLength)];
                _saveSpecialValuteCount += 1;
            }
            else
            {
                _returnByte[i] = encrytedData[i - _firstDataEndPos];
                _saveSecondValuteCount += 1;
            }
        }

        return _returnByte;
    }
        
        /// <summary>
        /// Collects every quiz reward row whose Player equals player, in dictionary order, and
        /// returns null rather than an empty array when none matches; m_QuizRewardTable must be
        /// loaded.
        /// </summary>
        public QUIZ_REWARD_DATA[] FindQuizRewardData(int player)
        {
            List<QUIZ_REWARD_DATA> result = new List<QUIZ_REWARD_DATA>();
            

            foreach (KeyValuePair<int,QUIZ_REWARD_DATA> _data in m_QuizRewardTable)
            {
                if (_data.Value.Player == player)
                {
                    result.Add(_data.Value);
                }
            }
        return result.Count == 0 ? null : result.ToArray();
        }
}
