using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The classic score board: up to six rows (its children, each a Score_Classic), one per player,
/// kept in rank order. Scores come from EventHub.RecvScore, leavers from EventHub.DisconnectUser,
/// and the end-of-game result from NetComponent_IngameScore (SetResult). A change of the top
/// player is announced with EventHub.ChangeTop.
/// </summary>
public class ScoreManager_Classic : MonoBehaviour
{
    protected const int ROW_COUNT = 6;

    public bool m_isRecvResult = false;
    public ResultSlot[] m_Result = null;

    protected GAMEMODE m_GameMode;
    protected int m_TopSlot = 0;
    protected int m_UserCount = 0;

    protected Transform[] m_Score;
    protected Score_Classic[] m_ScoreScript;
    protected Dictionary<int, Score_Classic> m_SlotScore = new Dictionary<int, Score_Classic>();
    protected List<Score_Classic> m_ScoreSorting = new List<Score_Classic>();
    protected int[] m_VecY = new int[ROW_COUNT + 1];

    protected SoloRank m_SoloRank = null;

    // While waiting (StartRecvScore), the top is checked once every player's score has come in.
    protected bool m_isWaitRecvScore = false;
    protected int m_RecvCount = 0;

    protected virtual void Start()
    {
        m_GameMode = SceneManager.GameMode;
        EventHub.Inst.OnDisconnectUser += Disconnect;
        EventHub.Inst.OnRecvScore += ChangeScore;
        CharManager_Ingame charManager = FindObjectOfType<CharManager_Ingame>();
        if (charManager == null)
        {
            return;
        }
        UserInfo[] userArray = charManager.GetUserInfo();
        m_TopSlot = userArray.Length > 0 ? userArray[0].m_SlotNum : 0;
        for (int i = 0; i < userArray.Length; i++)
        {
            if (m_TopSlot > userArray[i].m_SlotNum)
            {
                m_TopSlot = userArray[i].m_SlotNum;
            }
        }

        Transform scoreTr = transform;
        m_Score = new Transform[ROW_COUNT];
        m_ScoreScript = new Score_Classic[ROW_COUNT];
        for (int i = 0; i < ROW_COUNT; i++)
        {
            if (i < scoreTr.childCount)
            {
                m_Score[i] = scoreTr.GetChild(i);
            }
            else if (i < userArray.Length)
            {
                // A board laid out for fewer players gets a row for each further player.
                m_Score[i] = new GameObject("Score" + i).transform;
                m_Score[i].parent = scoreTr;
            }
            else
            {
                continue;
            }
            m_ScoreScript[i] = m_Score[i].GetComponent<Score_Classic>();
            if (m_ScoreScript[i] == null)
            {
                m_ScoreScript[i] = m_Score[i].gameObject.AddComponent<Score_Classic>();
            }
        }
        for (int i = 0; i < ROW_COUNT; i++)
        {
            if (m_ScoreScript[i] == null)
            {
                continue;
            }
            if (i < userArray.Length)
            {
                if (!m_SlotScore.ContainsKey(userArray[i].m_SlotNum))
                {
                    m_ScoreScript[i].SetInfo(userArray[i]);
                    m_SlotScore.Add(userArray[i].m_SlotNum, m_ScoreScript[i]);
                    m_ScoreSorting.Add(m_ScoreScript[i]);
                }
            }
            else
            {
                NGUITools.SetActive(m_Score[i].gameObject, false);
            }
        }

        // Row heights from 326 down in steps of 36.
        int value = 326;
        for (int i = 0; i < m_VecY.Length; i++)
        {
            m_VecY[i] = value;
            value -= 36;
        }

        m_ScoreSorting = m_ScoreSorting.OrderBy(x => x.m_Slot).ToList();
        m_UserCount = m_ScoreSorting.Count;

        // Disconnects that came before the board existed are replayed once.
        int[] disconnected = charManager.DisconnectArray;
        for (int i = 0; i < disconnected.Length; i++)
        {
            Disconnect(disconnected[i]);
        }
        charManager.DisconnectArray = null;

        UpdatePos();
    }

    protected virtual void OnDestroy()
    {
        if (EventHub.Inst != null)
        {
            EventHub.Inst.OnDisconnectUser -= Disconnect;
            EventHub.Inst.OnRecvScore -= ChangeScore;
        }
    }

    /// <summary>
    /// A leaver's row stays greyed at the bottom of the board and no longer counts for the top.
    /// </summary>
    protected void Disconnect(int _slotNum)
    {
        Score_Classic row;
        if (!m_SlotScore.TryGetValue(_slotNum, out row))
        {
            return;
        }
        row.Disconnect();
        m_ScoreSorting.Remove(row);
        m_ScoreSorting.Add(row);
        m_SlotScore.Remove(_slotNum);
        m_UserCount = m_SlotScore.Count;
        UpdatePos();
    }

    protected void ChangeScore(uint _mission, uint _score, int _slot, MISSION_JUDGE _judge, int _feverCount, uint _combo)
    {
        Score_Classic row;
        if (m_SlotScore.TryGetValue(_slot, out row))
        {
            row.Score = _score;
        }

        if (m_isWaitRecvScore)
        {
            m_RecvCount++;
            if (m_RecvCount < m_UserCount)
            {
                UpdateScore();
                UpdatePos();
                return;
            }
            m_isWaitRecvScore = false;
        }
        TopCheck();
        UpdatePos();
    }

    /// <summary>
    /// Ranks again, tells the spotlight who leads and, in a bubble dance time, moves the leader
    /// forward. A new leader is announced with EventHub.ChangeTop.
    /// </summary>
    protected virtual void TopCheck()
    {
        UpdateScore();
        if (m_ScoreSorting.Count == 0)
        {
            return;
        }

        int value = m_ScoreSorting[0].m_Slot;
        if (SpotlightManager.Inst != null)
        {
            SpotlightManager.Inst.SetTopUserSlot(value);
        }
        if (CustomFunction.GetModeType(m_GameMode) == GAMEMODE_TYPE.BUBBLE
            && BubbleManager.Inst != null && BubbleManager.Inst.IsDanceTime)
        {
            EventHub.MoveTop(value, false);
            if (SpotlightManager.Inst != null)
            {
                SpotlightManager.Inst.SetSpotlightUserSlot(value);
                SpotlightManager.Inst.OnSpotLight();
            }
        }

        if (m_TopSlot != value)
        {
            EventHub.ChangeTop(m_TopSlot, value);
            m_TopSlot = value;
        }
    }

    /// <summary>
    /// Dense ranking of the players still in: equal scores share a rank, e.g. 500, 500, 300 gives
    /// 1, 1, 2.
    /// </summary>
    protected virtual void UpdateScore()
    {
        List<Score_Classic> inGame = m_ScoreSorting.Where(x => !x.m_isDisconnect).ToList();
        inGame.Sort(ScoreOrderByDescending);
        List<Score_Classic> outGame = m_ScoreSorting.Where(x => x.m_isDisconnect).ToList();
        m_ScoreSorting = inGame;
        m_ScoreSorting.AddRange(outGame);

        int rank = 0;
        uint testScore = uint.MaxValue;
        for (int i = 0; i < inGame.Count; i++)
        {
            if (testScore > inGame[i].Score || rank == 0)
            {
                rank++;
                testScore = inGame[i].Score;
            }
            inGame[i].Rank = rank;
        }
    }

    // 내림차순 점수정렬
    protected virtual int ScoreOrderByDescending(Score_Classic x, Score_Classic y)
    {
        int order = y.Score.CompareTo(x.Score);
        return order != 0 ? order : x.m_Slot.CompareTo(y.m_Slot);
    }

    /// <summary>
    /// Lays the rows out top-down in rank order; the solo rank panel, when given, goes below.
    /// </summary>
    protected void UpdatePos()
    {
        for (int i = 0; i < m_ScoreSorting.Count && i < m_VecY.Length; i++)
        {
            Transform tr = m_ScoreSorting[i].transform;
            tr.localPosition = new Vector3(tr.localPosition.x, m_VecY[i], tr.localPosition.z);
        }
        if (m_SoloRank != null)
        {
            int row = Mathf.Min(m_ScoreSorting.Count, m_VecY.Length - 1);
            Transform tr = m_SoloRank.transform;
            tr.localPosition = new Vector3(tr.localPosition.x, m_VecY[row], tr.localPosition.z);
        }
    }

    public void UpdateTopSlot()
    {
        TopCheck();
        UpdatePos();
    }

    /// <summary>
    /// Score of the player at a place of the ranking (0 is the leader); 0 when no one is there.
    /// </summary>
    public uint GetScore(int _rankIndex)
    {
        UpdateScore();
        if (_rankIndex < 0 || _rankIndex >= m_ScoreSorting.Count)
        {
            return 0;
        }
        return m_ScoreSorting[_rankIndex].Score;
    }

    public void StartRecvScore()
    {
        m_isWaitRecvScore = true;
        m_RecvCount = 0;
    }

    public void SetVisible(bool _visible)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            Score_Classic row = child.GetComponent<Score_Classic>();
            if (row == null || m_ScoreSorting.Contains(row))
            {
                NGUITools.SetActive(child.gameObject, _visible);
            }
        }
        if (m_SoloRank != null)
        {
            m_SoloRank.UIHide(!_visible);
        }
    }

    public void SetSoloRank(SoloRank _soloRank)
    {
        m_SoloRank = _soloRank;
        UpdatePos();
    }

    /// <summary>
    /// Fills each result line's name, level and player flag from the board's rows and keeps the
    /// lines in rank order.
    /// </summary>
    public void SetResult(ResultSlot[] _result)
    {
        for (int i = 0; i < _result.Length; i++)
        {
            for (int j = 0; j < m_ScoreSorting.Count; j++)
            {
                UserInfo info = m_ScoreSorting[j].Info;
                if (info != null && info.m_SlotNum == _result[i].Slot)
                {
                    _result[i].Name = info.NickName;
                    _result[i].Level = info.Level;
                    _result[i].IsPlayer = info.IsPlayer;
                }
            }
        }
        m_Result = _result.OrderBy(x => x.Rank).ToArray();
        // Set last, so readers see the complete result.
        m_isRecvResult = true;
    }
}
