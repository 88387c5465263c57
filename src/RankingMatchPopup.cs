/*
 * Runs the ranking-match waiting popup. It shows the player's group ranking and today's play
 * count, animates a status message, and forwards room events to the NetComponent_Ladder bound by
 * SetNetLadder, which must run before any handler fires. EnterAnotherPlayer waits for the music
 * bundle and for every user to be ready, then sends Go as master. EnterMatchingRoom waits for the
 * bundle, requests the room option and answers with Ready. Each wait has a timeout that drops the
 * matching and refreshes the lobby, and coroutines change m_msg, which the dot animation picks up
 * within half a second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class RankingMatchPopup : MonoBehaviour
{
    public UILabel MessageLabel;
    public GameObject CancelButton;

    public RankingMatchWrap Wrap;

    public UISprite GroupSprite;
    public UILabel GroupLabel;

    public UITexture Background;

    public Texture BubbleTexture;
    public Texture ClassicTexture;

    public UILabel Today;
    public UILabel Season;

    /// <summary>
    /// Daily cap: today's count is clamped to it, and it is also written to the Season label, so a
    /// TodayPlayTime of 7 shows 5 in both labels.
    /// </summary>
    uint m_dayMaxPlayCount = 5;
    
    NetComponent_Ladder m_netLadder;
    NetComponent_GameRoomOptionChange m_netRoomOption;
    NetComponent_Ready m_netReady;
    NetComponent_NotifyUserList m_notifyUser;

    /// <summary>
    /// Set by the first CancelRankingMatch call so the cancel request goes out once; nothing here
    /// resets it.
    /// </summary>
    bool m_clicked;
    /// <summary>
    /// Base text for the waiting animation; m_count, from 0 to 3, is how many dots are appended.
    /// </summary>
    string m_msg;
    int m_count;

    bool m_isMaster;

    Coroutine m_messageCoroutine;
    Coroutine m_inviteCoroutine;
    Coroutine m_enterCoroutine;
    /// <summary>
    /// Holds the iStart or iReady flow, or the start timeout after ChangedRoomOption; the timeout
    /// coroutines and StartGame stop whatever it holds.
    /// </summary>
    Coroutine m_coroutine;

    /// <summary>
    /// Subscribes the relay handlers, blanks the group display until SetNetLadder fills it, and
    /// picks the background by ranking mode; other modes keep the current texture. DownPause stays
    /// set for the popup's lifetime, and OnDestroy undoes each step.
    /// </summary>
    void Awake()
    {
        GroupSprite.spriteName = null;
        GroupLabel.text = string.Empty;

        m_isMaster = false;

        m_netRoomOption = new NetComponent_GameRoomOptionChange();
        m_netReady = new NetComponent_Ready();
        m_notifyUser = new NetComponent_NotifyUserList();
        m_notifyUser.OnAddUser += AddUser;

        EventHub.Inst.OnRemoveUser += RemoveUser;
        EventHub.Inst.OnReady += Ready;
        EventHub.Inst.OnGameStart += StartGame;
        EventHub.Inst.OnGo += RecvGo;

        if(PlayerInfo.Inst.RankingMode == GAMEMODE.RANK_BUBBLE)
        {
            Background.mainTexture = BubbleTexture;
        }
        else if(PlayerInfo.Inst.RankingMode == GAMEMODE.RANK_CLASSIC)
        {
            Background.mainTexture = ClassicTexture;
        }

        if(MyAssetBundleManager.Inst != null)
            MyAssetBundleManager.Inst.DownPause = true;
    }
    void OnDestroy()
    {
        m_netRoomOption.Dispose();
        m_netReady.Dispose();
        m_notifyUser.Dispose();

        EventHub.Inst.OnRemoveUser -= RemoveUser;
        EventHub.Inst.OnReady -= Ready;
        EventHub.Inst.OnGameStart -= StartGame;
        EventHub.Inst.OnGo -= RecvGo;

        // Finds ChangedRoomOption by name through reflection, so renaming it breaks this cleanup;
        // it drops an iReady subscription that never got its reply.
        EventHub.RemoveAllEvent_OnChangeGameRoomOption(GetType().GetMethod("ChangedRoomOption"));
        if (MyAssetBundleManager.Inst != null)
            MyAssetBundleManager.Inst.DownPause = false;
    }

    public void SetNetLadder(NetComponent_Ladder _ladder)
    {
        m_netLadder = _ladder;
        m_netLadder.SetRankingMatchPopup(this);
        
        m_msg = TextManager.Inst.GetText(TextEnum.RankingMatch_SearchForUser);
        MessageLabel.text = m_msg;
        m_count = 0;
        uint playTime = PlayerInfo.Inst.TodayPlayTime;
        if(playTime > m_dayMaxPlayCount)
            playTime = m_dayMaxPlayCount;

        Today.text = playTime.ToString();
        Season.text = m_dayMaxPlayCount.ToString();

        // Ranks follow the dictionary's value order, and Wrap receives the same order through
        // ToList, so array indexes match list indexes.
        Dictionary<uint, LadderUserInfo> rankingInfoList = RankingManager.Inst.GetGroupRanking();
        LadderUserInfo[] rankingInfo = new LadderUserInfo[rankingInfoList.Count];
        rankingInfoList.Values.CopyTo(rankingInfo, 0);

        int myIndex = 0;
        int startIndex = 0;

        // myIndex is one-based so that 0 can mean the player is not in the group.
        for (int i = 0; i < rankingInfo.Length; i++ )
        {
            if (rankingInfo[i].UID == PlayerInfo.Inst.m_UID)
            {
                myIndex = i + 1;
                break;
            }
        }

        if(myIndex == 0)
        {
            DEBUG.Log("해당 그룹에 플레이어의 정보가 없습니다.");
        }
        else
        {
            // Picks the zero-based first row of a seven-row window around the player. With 20
            // entries and myIndex 10, startIndex is 6, so rows 6 to 12 show with the player
            // fourth. With myIndex 19 it is 13, the last seven rows. It is 0 when myIndex is below
            // 4 or there are at most seven entries.
            if (myIndex < 4 || rankingInfo.Length <= 7) {
                startIndex = 0;
            }
            else if (myIndex > rankingInfoList.Count - 3)
            {
                startIndex = rankingInfoList.Count - 7;
            }
            else if (rankingInfo.Length < myIndex + 3)
            {
                startIndex = rankingInfo.Length - 7;
            }
            else {
                startIndex = myIndex - 4;
            }
            
            int infoCount = rankingInfo.Length < 7 ? rankingInfo.Length : 7;

            Wrap.SetItemInfo(rankingInfoList.Values.ToList<LadderUserInfo>(), startIndex);
        }

        GroupLabel.text = RankingManager.Inst.GetGroupStr();
        if (rankingInfo.Length > 0)
        {
            GroupSprite.spriteName = ResourcesFileDefine.RankingMatch.GetGroupBadge(rankingInfo[0].LadderGrade);
            PlayerPrefs.SetInt("RankingMatchGrade", rankingInfo[0].LadderGrade);
        }
        // RankingMatch_RankingSlot reads these keys to mark rank change; they are written after
        // SetItemInfo, so the previous values are still in place while that call runs.
        if (myIndex > 0)
            PlayerPrefs.SetInt("RankingMatchRank",rankingInfo[myIndex-1].NowRank);

        m_messageCoroutine = StartCoroutine(iWaitingMessage());

        NetLoading.Inst.EndLoadingImmediately(false);
    }

    /// <summary>
    /// Every half second advances m_count through 0, 1, 2, 3 and back to 0, showing m_msg with that
    /// many dots. It loops until CancelRankingMatch stops it or the object is destroyed.
    /// </summary>
    IEnumerator iWaitingMessage()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            m_count++;

            if (m_count > 3)
            {
                m_count = 0;
            }

            switch (m_count)
            {
                case 0: MessageLabel.text = m_msg;
                        break;
                case 1: MessageLabel.text = string.Format("{0}.", m_msg);
                        break;
                case 2: MessageLabel.text = string.Format("{0}..", m_msg);
                        break;
                case 3: MessageLabel.text = string.Format("{0}...", m_msg);
                        break;
            }
        }
    }

    /// <summary>
    /// Sends ladder info type 5 once and stops the dot animation; later clicks are ignored.
    /// </summary>
    public void CancelRankingMatch()
    {
        if (m_clicked)
            return;

        m_clicked = true;
        m_netLadder.SetLadderInfoType(5);

        if (m_messageCoroutine != null)
            StopCoroutine(m_messageCoroutine);
    }

    public void AddUser(UserInfo info)
    {
        m_netLadder.AddUser(info);
    }

    public void RemoveUser(uint uid)
    {
        m_netLadder.RemoveUser(uid);
    }

    public void Ready(uint uid, bool isReady)
    {
        m_netLadder.Ready(uid, isReady);
    }

    /// <summary>
    /// On a failed Go, drops the matching and refreshes the lobby server name and room list;
    /// FindObjectOfType needs both lobby objects in the scene.
    /// </summary>
    public void RecvGo(bool isSuccess)
    {
        if (!isSuccess)
        {
            m_netLadder.DisconnectMatching();
            FindObjectOfType<MenuBar_Lobby>().RefreshServerName();
            FindObjectOfType<RoomListUI>().ReqRoomList();
        }
    }

    /// <summary>
    /// Stops the pending flow or timeout so it cannot disconnect after the game begins, then hands
    /// the ladder's user list and master flag to a new IngameStarter on this object.
    /// </summary>
    public void StartGame()
    {
        if (m_coroutine != null)
            StopCoroutine(m_coroutine);

        SceneManager.Inst.IsEndIngame = false;
        IngameStarter starter = gameObject.AddComponent<IngameStarter>();
        starter.Init(m_netLadder.GetUserInfoList(), m_isMaster);
        starter.GameStart(PlayerInfo.Inst.RankingMode);
    }

    public void CreateRoom()
    {
        NGUITools.SetActive(CancelButton, false);

        m_msg = TextManager.Inst.GetText(TextEnum.RankingMatch_WaitForCreateRoom);
        MessageLabel.text = m_msg;
        m_count = 0;
    }

    public void ChangeRoomOption(GameRoomOption option)
    {
        m_netRoomOption.ChangeOption(option);
    }

    /// <summary>
    /// Starts a 30-second answer timeout, kept in m_enterCoroutine so EnterAnotherPlayer can stop
    /// it, then sets ladder info type 3.
    /// </summary>
    public void WaitForAnotherPlayer()
    {
        m_enterCoroutine = StartCoroutine(iWaitForAnotherPlayer());

        m_netLadder.SetLadderInfoType(3);
    }

    IEnumerator iWaitForAnotherPlayer()
    {
        // Only m_msg changes here; the label follows at the next tick of iWaitingMessage.
        m_msg = TextManager.Inst.GetText(TextEnum.RankingMatch_WaitForAnswer);

        yield return new WaitForSeconds(30);

        m_netLadder.BreakMatching(TextEnum.RankingMatch_TimeOut);
    }

    public void EnterAnotherPlayer(ABInfo info)
    {
        if (m_enterCoroutine != null)
            StopCoroutine(m_enterCoroutine);

        m_coroutine = StartCoroutine(iStart(info));
    }

    /// <summary>
    /// Master-side flow. It polls every frame until the bundle for info is downloaded, then until
    /// the ladder reports every user ready, and finally sends Go. Each wait runs beside a timeout
    /// coroutine that is stopped once its condition is met.
    /// </summary>
    IEnumerator iStart(ABInfo info)
    {
        m_msg = TextManager.Inst.GetText(TextEnum.RankingMatch_WaitForMusic);

        Coroutine coroutine = StartCoroutine(iWaitForDownload());

        while (!MyAssetBundleManager.Inst.CheckDownloaded(info))
        {
            yield return Yielders.EndOfFrame;
        }

        if (coroutine != null)
            StopCoroutine(coroutine);

        m_msg = TextManager.Inst.GetText(TextEnum.RankingMatch_WaitForAnotherMusic);
        coroutine = StartCoroutine(iWaitForStartGame());

        while (!m_netLadder.AllUserReadied())
        {
            yield return Yielders.EndOfFrame;
        }

        if (coroutine != null)
            StopCoroutine(coroutine);

        m_isMaster = true;

        m_netReady.Go();
    }

    /// <summary>
    /// Waits the seconds parsed from the RankingMatch_ReloadTime text, and float.Parse throws if
    /// that text is not a number. It then stops the main flow, stores RankingMatchState 1 and
    /// returns to the lobby.
    /// </summary>
    IEnumerator iWaitForDownload()
    {
        float timeOut = float.Parse(TextManager.Inst.GetText(TextEnum.RankingMatch_ReloadTime));
        yield return new WaitForSeconds(timeOut);

        if (m_coroutine != null)
            StopCoroutine(m_coroutine);

        PlayerPrefs.SetInt("RankingMatchState", 1);

        m_netLadder.DisconnectMatching();
        FindObjectOfType<MenuBar_Lobby>().RefreshServerName();
        FindObjectOfType<RoomListUI>().ReqRoomList();
    }

    /// <summary>
    /// The same timeout for the ready stage, storing RankingMatchState 2; both iStart and
    /// ChangedRoomOption start it.
    /// </summary>
    IEnumerator iWaitForStartGame()
    {
        float timeOut = float.Parse(TextManager.Inst.GetText(TextEnum.RankingMatch_ReloadTime));
        yield return new WaitForSeconds(timeOut);

        if (m_coroutine != null)
            StopCoroutine(m_coroutine);

        PlayerPrefs.SetInt("RankingMatchState", 2);

        m_netLadder.DisconnectMatching();
        FindObjectOfType<MenuBar_Lobby>().RefreshServerName();
        FindObjectOfType<RoomListUI>().ReqRoomList();
    }

    /// <summary>
    /// Shows the ready text at once. iWaitForInvite then switches m_msg to the invite text and
    /// breaks matching after 30 seconds unless StopWaitForInvite runs first.
    /// </summary>
    public void WaitForInvite()
    {
        NGUITools.SetActive(CancelButton, false);

        m_msg = TextManager.Inst.GetText(TextEnum.RankingMatch_ReadyToPlay);
        MessageLabel.text = m_msg;
        m_count = 0;

        m_inviteCoroutine = StartCoroutine(iWaitForInvite());
    }

    IEnumerator iWaitForInvite()
    {
        m_msg = TextManager.Inst.GetText(TextEnum.RankingMatch_WaitForInvite);

        yield return new WaitForSeconds(30);

        m_netLadder.BreakMatching(TextEnum.RankingMatch_TimeOut);
    }

    public void StopWaitForInvite()
    {
        if (m_inviteCoroutine != null)
            StopCoroutine(m_inviteCoroutine);
    }

    public void SetWaitForChannelShiftText()
    {
        m_msg = TextManager.Inst.GetText(TextEnum.RankingMatch_WaitForChannelShift);
        MessageLabel.text = m_msg;
        m_count = 0;
    }

    public void EnterMatchingRoom(ABInfo info)
    {
        m_coroutine = StartCoroutine(iReady(info));
    }

    /// <summary>
    /// Joining-side flow: waits every frame for the bundle under the download timeout, then
    /// subscribes ChangedRoomOption and requests the room option.
    /// </summary>
    IEnumerator iReady(ABInfo info)
    {
        m_msg = TextManager.Inst.GetText(TextEnum.RankingMatch_WaitForMusic);

        Coroutine coroutine = StartCoroutine(iWaitForDownload());

        while (!MyAssetBundleManager.Inst.CheckDownloaded(info))
        {
            yield return Yielders.EndOfFrame;
        }

        if (coroutine != null)
            StopCoroutine(coroutine);

        m_msg = TextManager.Inst.GetText(TextEnum.RankingMatch_WaitForReady);
        // Option changes raised before this subscription do not reach ChangedRoomOption.
        EventHub.Inst.OnChangeGameRoomOption += ChangedRoomOption;
        m_netRoomOption.ReqRoomOption();
    }

    /// <summary>
    /// Handles one reply: it unsubscribes first, applies the option, reports ready, and keeps the
    /// ready-stage timeout in m_coroutine so StartGame can stop it.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    public void ChangedRoomOption(GameRoomOption option)
    {
        EventHub.Inst.OnChangeGameRoomOption -= ChangedRoomOption;
        Helper.SetGameRoomOption(option);

        m_netReady.Ready(true);
        m_coroutine = StartCoroutine(iWaitForStartGame());
    }
}
