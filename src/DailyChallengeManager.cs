using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The daily challenge: a row of DJs to beat one stage after another. Opens the challenge window,
/// starts a stage's match against its DJ, lets the DJ talk during the match, and resets or
/// continues the challenge after a loss.
/// </summary>
public class DailyChallengeManager : MonoBehaviour
{
    public static DailyChallengeManager Inst;

    private const string WINDOW_PATH = "Prefab/DailyChallengeUI";
    private const uint DJ_UID = 1;

    /// <summary> False while the challenge cannot be played (server inspection, leaving for the lobby). </summary>
    [HideInInspector]
    public bool m_isAvailable = true;

    private List<DailyChallengeInfo> m_Stages;
    private NetComponent_Challenge m_Net;
    private GameObject m_Window;
    private Coroutine m_Ment;

    /// <summary> The stage being played or to be played next. </summary>
    public DailyChallengeInfo NowStageInfo
    {
        get
        {
            List<DailyChallengeInfo> stages = Stages;
            int index = Mathf.Clamp(PlayerInfo.Inst.NowDailyStage, 1, Mathf.Max(stages.Count, 1)) - 1;
            return stages.Count > 0 ? stages[index] : null;
        }
    }
    /// <summary> One stage per DJ of the DJ table, in order. </summary>
    public List<DailyChallengeInfo> Stages
    {
        get
        {
            if (m_Stages == null)
            {
                m_Stages = new List<DailyChallengeInfo>();
                int count = BinaryDataReader.ReadDJInfo().Length;
                for (int i = 1; i <= count; i++)
                {
                    DailyChallengeInfo info = new DailyChallengeInfo();
                    info.Stage = i;
                    info.DJ = BinaryDataReader.GetDJInfo(i);
                    m_Stages.Add(info);
                }
            }
            return m_Stages;
        }
    }

    void Awake()
    {
        Inst = this;
        m_Net = new NetComponent_Challenge();
    }
    void OnDestroy()
    {
        m_Net.Dispose();
        if (Inst == this)
            Inst = null;
    }

    /// <summary> Opens the challenge window. </summary>
    public void Open()
    {
        if (!m_isAvailable)
        {
            UIManager.Inst.Popup_Message(TextEnum.DailyChallenge_Error01);
            return;
        }
        if (m_Window == null)
        {
            GameObject prefab = Resources.Load<GameObject>(WINDOW_PATH);
            m_Window = prefab != null ? Instantiate(prefab) : new GameObject("DailyChallengeUI");
            m_Window.transform.parent = UIManager.Inst.UIRoot;
            m_Window.transform.localScale = Vector3.one;
            m_Window.transform.localPosition = Vector3.zero;
            SceneManager.Inst.GameObject_AddScene(m_Window);
        }
        DailyChallengeUI ui = m_Window.GetComponent<DailyChallengeUI>();
        if (ui == null)
            ui = m_Window.AddComponent<DailyChallengeUI>();
        m_Window.SetActive(true);
        ui.Refresh();
    }
    /// <summary> Closes the challenge window. </summary>
    public void Close()
    {
        if (m_Window != null)
            Destroy(m_Window);
        m_Window = null;
    }

    /// <summary> Starts the match of the stage against its DJ. </summary>
    public IEnumerator StartChallenge(int _stage)
    {
        yield return StartCoroutine(Request(() => m_Net.Start(_stage)));
        if (m_Net.Result != 1)
            yield break;
        PlayerInfo.Inst.NowDailyStage = _stage;
        PlayerPrefs.SetInt("GameMode", (int)m_Net.Mode);
        PlayerPrefs.SetInt(m_Net.Mode == GAMEMODE.CHALLENGE_BUBBLE ? "MusicID_Bubble" : "MusicID", m_Net.MusicID);
        Close();

        Dictionary<uint, UserInfo> users = new Dictionary<uint, UserInfo>();
        UserInfo me = PlayerInfo.Inst.GetUserInfo();
        users.Add(me.m_UID, me);
        UserInfo dj = BinaryDataReader.ReadDJInfo()[_stage - 1];
        dj.m_UID = DJ_UID;
        dj.m_SlotNum = 1;
        users.Add(DJ_UID, dj);

        GameObject obj = new GameObject("IngameStarter");
        IngameStarter starter = obj.AddComponent<IngameStarter>();
        starter.Init(users, true);
        starter.GameStart(m_Net.Mode);
        Destroy(obj);
    }

    /// <summary> Starts the challenge again from the first stage (_useItem: with a reset item). </summary>
    public IEnumerator ResetChallenge(bool _useItem)
    {
        yield return StartCoroutine(Request(() => m_Net.Reset(_useItem)));
        if (m_Net.Result == 1)
        {
            PlayerInfo.Inst.NowDailyStage = 1;
            PlayerInfo.Inst.NowDailyState = DailyChallenge_State.PROGRESS;
            UIManager.Inst.PopupClose(UITYPE.POPUP_DAILY_CHALLENGE_RETRY);
            EventHub.RefreshDailyChallengeUI();
        }
    }
    /// <summary> Plays the lost stage again (_useItem: with a continue item). </summary>
    public IEnumerator Continue(bool _useItem)
    {
        yield return StartCoroutine(Request(() => m_Net.Continue(_useItem)));
        if (m_Net.Result == 1)
        {
            PlayerInfo.Inst.NowDailyState = DailyChallenge_State.PROGRESS;
            UIManager.Inst.PopupClose(UITYPE.POPUP_DAILY_CHALLENGE_RETRY);
            EventHub.ChallengeContinue_Ok();
            EventHub.RefreshDailyChallengeUI();
        }
    }
    private IEnumerator Request(System.Action _send)
    {
        NetLoading.Inst.StartLoading();
        _send();
        while (!m_Net.Complete)
            yield return null;
        NetLoading.Inst.EndLoadingImmediately(false);
        if (m_Net.Result != 1)
            UIManager.Inst.Popup_Message(TextEnum.DailyChallenge_Error01);
    }

    /// <summary> The stage's DJ says one of its lines of _type after _delay seconds. </summary>
    public void Ment(MentType _type, float _delay)
    {
        CancelMent();
        DailyChallengeInfo info = NowStageInfo;
        if (info == null || info.DJ == null)
            return;
        string[] lines;
        switch (_type)
        {
            case MentType.ScoreHigh: lines = info.DJ.ScoreHighArray; break;
            case MentType.ScoreLow: lines = info.DJ.ScoreLowArray; break;
            default: lines = info.DJ.IntroArray; break;
        }
        if (lines == null || lines.Length == 0)
            return;
        m_Ment = StartCoroutine(Co_Ment(info.DJ.DJ_Name, lines[Random.Range(0, lines.Length)], _delay));
    }
    /// <summary> Drops a line not said yet. </summary>
    public void CancelMent()
    {
        if (m_Ment != null)
            StopCoroutine(m_Ment);
        m_Ment = null;
    }
    private IEnumerator Co_Ment(string _name, string _line, float _delay)
    {
        if (_delay > 0f)
            yield return new WaitForSeconds(_delay);
        EventHub.Chat(_name, _line, ChatType.General);
        m_Ment = null;
    }
}
