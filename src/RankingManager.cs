using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Rankings the server sends (ladder top and group, level, fam, couple, IQ), kept in rank order,
/// and the top and own records of a song for the shadow player and the record gauge.
/// </summary>
public class RankingManager : MonoBehaviour
{
    public static RankingManager Inst;

    /// <summary> True while LoadRankingData waits for the server. </summary>
    [HideInInspector]
    public bool m_isIngameLoading;

    /// <summary> Best record of the song (null until loaded). </summary>
    public PlayData TopRecord { get; private set; }
    /// <summary> The player's own record of the song (null until loaded or after ClearYourData). </summary>
    public PlayData YourRecord { get; private set; }

    private Dictionary<uint, LadderUserInfo> m_TopRanking = new Dictionary<uint, LadderUserInfo>();
    private Dictionary<uint, LadderUserInfo> m_GroupRanking = new Dictionary<uint, LadderUserInfo>();
    private Dictionary<uint, LevelRankingInfo> m_LevelRanking = new Dictionary<uint, LevelRankingInfo>();
    private Dictionary<uint, FamRankingInfo> m_FamRanking = new Dictionary<uint, FamRankingInfo>();
    private Dictionary<uint, CoupleRankingInfo> m_CoupleRanking = new Dictionary<uint, CoupleRankingInfo>();
    private Dictionary<uint, IQRankingInfo> m_IQRanking = new Dictionary<uint, IQRankingInfo>();

    private NetComponent_ReqRanking m_NetRanking;

    void Awake()
    {
        Inst = this;
        m_NetRanking = new NetComponent_ReqRanking();
    }
    void OnDestroy()
    {
        m_NetRanking.Dispose();
        if (Inst == this)
            Inst = null;
    }

    #region records of a song
    /// <summary>
    /// Asks for the top and own records of the song in _mode; _loaded gets the song, the top
    /// record and the own record.
    /// </summary>
    public void GetRankingData(GAMEMODE _mode, int _musicID, Action<int, PlayData, PlayData> _loaded)
    {
        StartCoroutine(Co_Load(_mode, _musicID, _loaded));
    }
    /// <summary> Loads the records into TopRecord and YourRecord; m_isIngameLoading is true meanwhile. </summary>
    public void LoadRankingData(GAMEMODE _mode, int _musicID)
    {
        StartCoroutine(Co_Load(_mode, _musicID, null));
    }
    public void ClearYourData()
    {
        YourRecord = null;
        TopRecord = null;
    }

    private IEnumerator Co_Load(GAMEMODE _mode, int _musicID, Action<int, PlayData, PlayData> _loaded)
    {
        m_isIngameLoading = true;
        PlayData top = null;
        PlayData mine = null;
        yield return StartCoroutine(Co_Request(_mode, _musicID, true, data => top = data));
        yield return StartCoroutine(Co_Request(_mode, _musicID, false, data => mine = data));
        TopRecord = top;
        YourRecord = mine;
        m_isIngameLoading = false;
        if (_loaded != null)
            _loaded(_musicID, top, mine);
    }
    private IEnumerator Co_Request(GAMEMODE _mode, int _musicID, bool _isTop, Action<PlayData> _result)
    {
        NetComponent_ReqPlayData req = new NetComponent_ReqPlayData();
        bool done = false;
        req.SuccessCallback += () => done = true;
        req.FailureCallback += () => done = true;
        req.MusicData(_mode, _musicID, _isTop);
        req.OnEvent();
        // Without an answer the record counts as missing.
        float wait = 10f;
        while (!done && (wait -= Time.deltaTime) > 0f)
            yield return null;
        PlayData data = req.PlayData;
        _result(data != null && data.IsAvailable ? data : null);
        req.Dispose();
    }
    #endregion

    #region ranking lists
    /// <summary> Asks the server again for the ladder, level, fam, couple and IQ rankings. </summary>
    public void RefreshRankings()
    {
        m_NetRanking.ReqTopRanking();
        m_NetRanking.ReqLevelRanking();
        m_NetRanking.ReqFamRanking();
        m_NetRanking.ReqCoupleRanking();
        m_NetRanking.ReqIQRanking();
    }

    public Dictionary<uint, LadderUserInfo> GetGroupRanking()
    {
        return m_GroupRanking;
    }
    /// <summary> Name of the player's ladder grade and group, e.g. for the matching popup. </summary>
    public string GetGroupStr()
    {
        foreach (LadderUserInfo info in m_GroupRanking.Values)
            return string.Format("{0} - {1}", TextManager.Inst.GetText(TextEnum.Ranking_LadderRank01 + Mathf.Clamp(info.LadderGrade - 1, 0, 9)), info.LadderGroup);
        return string.Empty;
    }

    public Dictionary<uint, LevelRankingInfo> LevelRanking { get { return m_LevelRanking; } }
    public Dictionary<uint, FamRankingInfo> FamRanking { get { return m_FamRanking; } }
    public Dictionary<uint, CoupleRankingInfo> CoupleRanking { get { return m_CoupleRanking; } }
    public Dictionary<uint, IQRankingInfo> IQRanking { get { return m_IQRanking; } }

    public void ResetTopRanking() { m_TopRanking.Clear(); }
    public void ResetGroupRanking() { m_GroupRanking.Clear(); }
    public void ResetLevelRanking() { m_LevelRanking.Clear(); }
    public void ResetFamRanking() { m_FamRanking.Clear(); }
    public void ResetCoupleRanking() { m_CoupleRanking.Clear(); }
    public void ResetIQRanking() { m_IQRanking.Clear(); }

    public void AddTopLadderRanking(LadderUserInfo _info) { m_TopRanking[_info.UID] = _info; }
    public void AddGroupLadderRanking(LadderUserInfo _info) { m_GroupRanking[_info.UID] = _info; }
    public void AddLevelRanking(LevelRankingInfo _info) { m_LevelRanking[_info.UID] = _info; }
    public void AddFamRanking(FamRankingInfo _info) { m_FamRanking[_info.UID] = _info; }
    public void AddCoupleRanking(CoupleRankingInfo _info) { m_CoupleRanking[_info.CoupleUID] = _info; }
    public void AddIQRanking(IQRankingInfo _info) { m_IQRanking[_info.UID] = _info; }

    /// <summary> Ladder lists go by score, highest first. </summary>
    public void SortTopRanking() { m_TopRanking = Ordered(m_TopRanking, x => -x.LadderScore); }
    public void SortGroupRanking() { m_GroupRanking = Ordered(m_GroupRanking, x => -x.LadderScore); }
    /// <summary> The other lists go by the rank the server gave. </summary>
    public void SortLevelRanking() { m_LevelRanking = Ordered(m_LevelRanking, x => x.NowRank); }
    public void SortFamRanking() { m_FamRanking = Ordered(m_FamRanking, x => x.NowRank); }
    public void SortCoupleRanking() { m_CoupleRanking = Ordered(m_CoupleRanking, x => (long)x.CurrentRank); }
    public void SortIQRanking() { m_IQRanking = Ordered(m_IQRanking, x => x.NowRank); }

    private static Dictionary<uint, T> Ordered<T, K>(Dictionary<uint, T> _list, Func<T, K> _key)
    {
        Dictionary<uint, T> sorted = new Dictionary<uint, T>();
        foreach (KeyValuePair<uint, T> pair in _list.OrderBy(p => _key(p.Value)))
            sorted.Add(pair.Key, pair.Value);
        return sorted;
    }
    #endregion
}
