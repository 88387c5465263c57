/*
 * Runs the title match mode of a game round. After a title is fetched over the network, a spin
 * picks it, play starts and the bead count is tracked from score packets. When play ends, players
 * spend beads voting for a character, and the winner gets the title in a short ceremony. Calls
 * come in order from the classic in-game manager: GetTitleID, Match, SpinStart, then StartGame
 * from the spin, then StartVote. Network replies arrive through RecvVote and RecvWinner, and
 * m_NowVoteState gates which of them take effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ingame_TitleModeManager : MonoBehaviour
{
    // 인게임 전용 프리팹들
    public GameObject m_Spin;               //칭호 돌리는거
    public GameObject m_BeadGauge;          //구슬 게이지
    public GameObject m_Congratulation;     //축하멘트 (NGUI아닙니다~)
    public UILabel m_CongratulationLabel;   //축하멘트 라벨 (닉네임)
    public UILabel m_CongratulationLabel2;  //축하멘트 라벨 (칭호)

    // 인게임가 관련된 스크립트
    public SetTitlePrint m_TitlePrint;      //칭호 프린팅해줌
    public TitleMatch_Vote m_VoteScript;    //투표관련해서 정리해줌

    //--------------------------------------------------------------------------
    //칭호, 칭호 후보
    public TitleInfo m_Title
    {
        get
        {
            // Reads the title ID stored on the network component each time it is called, so it
            // gives null until ReqTitleID has been answered and the ID has an entry.
            TitleInfo Temp = TitleManager.Inst.GetTitleInfo(m_Net.m_TitleID);
            if (Temp == null)
                return null;
            return Temp;
        }
    }
    /// <summary>
    /// Hides every in-game piece until its stage comes, and creates the network component before
    /// any other method can use m_Net.
    /// </summary>
    void Awake()
    {
        m_Spin.SetActive(false);
        m_BeadGauge.SetActive(false);
        m_TitlePrint.gameObject.SetActive(false);
        m_VoteScript.gameObject.SetActive(false);
        m_Congratulation.SetActive(false);

        // 스크립트들 초기화
        m_Net = new NetComponent_IngameTitleMode();
        m_Net.SetManager(this);
        m_isReqResult = false;

        // 이벤트 링크들 추가
        EventHub.Inst.OnRecvScore_Bead += Inst_OnRecvScore_Bead;
        EventHub.Inst.OnRemoveUser += OnRemoveUser;
    }

    // 이벤트링크 초기화
    void OnDisable()
    {
        EventHub.Inst.OnRecvScore_Bead -= Inst_OnRecvScore_Bead;
        EventHub.Inst.OnRemoveUser -= OnRemoveUser;
        SoundManager.Inst.StopSE();
    }

    // 점수 수신 시 구슬 개수 갱신
    void Inst_OnRecvScore_Bead(uint _mission, uint _score, int _slot, MISSION_JUDGE _judge, int _feverCount,
        uint _combo, uint _beadCount)
    {
        if (m_isIngamePlaying == true)
        {
            if (PlayerInfo.Inst.SlotNumber == _slot)
            {
                // Both counts start from the server's bead total. m_touchBeadCount drops at once
                // when a vote is sent, while m_HadBeadCount drops only when the server echoes the
                // vote back in RecvVote.
                m_HadBeadCount = m_touchBeadCount = _beadCount;
            }
        }
        // Raises the score again without the bead count, whether or not play is running, so
        // general score listeners still receive every packet.
        EventHub.RecvScore(_mission, _score, _slot, _judge, _feverCount, _combo);
    }

    // 투표루틴으로 진입하면 호출됨
    public void StartGame()
    {
        // The spin object is destroyed rather than hidden, so Play can't run again after this
        // point.
        Destroy(m_Spin);
        m_TitlePrint.SetTitle(m_Title);
        m_TitlePrint.gameObject.SetActive(true);
        m_BeadGauge.SetActive(true);
        // From here on, incoming score packets update the bead counts.
        m_isIngamePlaying = true;

        // 인게임 시작 작업
        m_StartIngameDelegate.Execute();
    }

    // 인게임씬 초기화에서 실행됩니다.
    public void GetTitleID()
    {
        m_Net.ReqTitleID();
    }

    // 스핀 시작
    void Play()
    {
        m_Spin.SetActive(true);
        // m_Title is read from the network ID here, so GetTitleID must have completed first.
        m_Spin.GetComponent<SpinTitle>().Play(m_Title);
    }

    // 인게임 초기단계에 실행됨
    public void Match(EventDelegate ed)
    {
        // Keeps the start callback that StartGame runs once the spin has finished.
        m_StartIngameDelegate = ed;

        // 카메라의 움직임 고정
        m_Camera = FindObjectOfType<CameraCtrl_Base>();
        m_Camera.FixedCamera();
    }

    // 스핀이 시작됨.
    public void SpinStart()
    {
        Play();
    }

    // 인게임의 끝
    public void StartVote(EventDelegate ed)
    {
        // Stops score packets from changing the bead counts, so the total shown for voting stays
        // fixed.
        m_isIngamePlaying = false;

        // 투표 초기화 시작
        m_NowVoteState = VoteState.NowVote;
        m_VoteScript.SetTotalBead(m_HadBeadCount);
        m_VoteScript.gameObject.SetActive(true);
        m_BeadGauge.SetActive(false);

        // 캐릭터 춤추요~
        m_CharCtrl = FindObjectOfType<CharManager_Ingame>();
        // Switches the characters to their dance controller and turns off their foot holds for the
        // voting stage.
        m_CharCtrl.ChangeAnimationController(true);
        m_CharCtrl.FootHoldActive(false);

        if (m_Camera == null)
        {
            m_Camera = FindObjectOfType<CameraCtrl_Base>();
        }
        // m_Camera is found again only if it is null, which covers a call to StartVote without an
        // earlier Match.
        m_Camera.FixedCamera();

        // 캐릭터정보 다운받기
        m_CharInfo = m_CharCtrl.GetCharInfo();

        // UI처리
        GameObject _temp = UIManager.Inst.UIObj(UITYPE.CLASSIC_SCORE);
        // Score and music info panels are hidden by setting alpha to 0, not by deactivating them.
        if (_temp != null)
        {
            _temp.GetComponent<UIPanel>().alpha = 0;
        }
        _temp = UIManager.Inst.UIObj(UITYPE.CLASSIC_MUSICINFO);
        if (_temp != null)
        {
            _temp.GetComponent<UIPanel>().alpha = 0;
        }

        // 슬롯처리
        foreach (var Q in m_CharInfo)
        {
            // A duplicate UID keeps the slot it was given first and is only logged.
            if (m_UIDToSlot.ContainsKey(Q.Value.m_UID) == false)
            {
                m_UIDToSlot.Add(Q.Value.m_UID, Q.Key);
            }
            else
                DEBUG.Log("중복된 UID입니다. - StartVote");
        }

        m_EndIngameDelegate = ed;
        // A nonzero m_Winner means the winner packet arrived while the state was still Ready. It
        // is replayed now that the state is NowVote, so the vote timer never starts and the
        // ceremony runs at once.
        if (m_Winner != 0)
        {
            RecvWinner(m_Winner);
        }
        else
        {
            m_VoteScript.StartVote(m_CharInfo, this);
        }
    }
    public void Vote(int _slot)
    {
        SoundManager.Inst.PlaySE(eSoundEffect.SE_ButtonType1);
        if (m_NowVoteState != VoteState.NowVote)
        {
            DEBUG.Log(m_NowVoteState.ToString());
            return;
        }
        // m_touchBeadCount is unsigned, so this check only ever catches zero.
        if (m_touchBeadCount <= 0)
        {
            DEBUG.Log("이미 모두 사용함");
            return;
        }
        if (m_CharInfo.ContainsKey(_slot))
        {
            // The local count drops as soon as the vote is sent, so taps never send more votes
            // than the beads held. For example, with 3 beads the fourth tap is refused even before
            // any echo arrives.
            m_Net.Vote(m_CharInfo[_slot].m_UID);
            m_touchBeadCount--;
            DEBUG.Log("투표 : " + m_CharInfo[_slot].m_UID);
        }
        else
        {
            DEBUG.Log("없는 슬롯에 투표하였습니다.");
        }
    }
    public void EndVote()
    {
        // Only the first call requests the result. Later calls from the timer or a forced end are
        // ignored.
        if (m_NowVoteState == VoteState.WaitingWinner || m_NowVoteState == VoteState.Complete)
            return;

        m_NowVoteState = VoteState.WaitingWinner;
        m_Net.ReqVoteResult();
    }

    // 중간에 나간 사람들 처리
    public void ForcedTermination(EventDelegate ed)
    {
        // Runs the full vote setup and then ends it at once, which hides the voting UI and asks
        // the server for the result.
        StartVote(ed);
        m_VoteScript.EndVote();
    }

    // 우승자 처리
    public void RecvWinner(uint _uid)
    {
        // In NowVote and EndVote the vote UI is still up and must be switched to results. In
        // WaitingWinner the vote script has already done this. In Ready the winner is only stored
        // for StartVote to replay.
        switch (m_NowVoteState)
        {
            case VoteState.NowVote:
            case VoteState.EndVote:
                if (_uid == PlayerInfo.Inst.m_UID)
                {
                    TitleManager.Inst.UpdateTitle();
                }
                m_VoteScript.EndVoteUISetting();

                m_Winner = _uid;
                StartCoroutine(ShowCeremony());
                break;
            case VoteState.WaitingWinner:
                if (_uid == PlayerInfo.Inst.m_UID)
                {
                    TitleManager.Inst.UpdateTitle();
                }
                m_Winner = _uid;
                StartCoroutine(ShowCeremony());
                break;
            case VoteState.Complete:
                DEBUG.Log("RecvWinner가 다시 호출됨");
                break;
            case VoteState.Ready:
            default:
                DEBUG.Log(m_NowVoteState.ToString() + " 시점에 RecvWinner가 호출됨");
                m_Winner = _uid;  //기다렸다가 If절에서 되짚기
                break;
        }
    }
    // 투표 수신
    public void RecvVote(uint _voter, uint _target)
    {
        // Only targets that have a slot mapping are counted, so votes for a UID removed by
        // OnRemoveUser are dropped.
        if (m_UIDToSlot.ContainsKey(_target))
        {
            int _slot = m_UIDToSlot[_target];
            m_VoteCount[_slot] += 1;
            m_VoteScript.SetSlotBead(m_VoteCount[_slot], _slot);
        }

        // Only the local player's confirmed votes lower the total. When it reaches 0 the state
        // moves to EndVote, and the vote screen stays open until the timer or the result ends it.
        if (_voter == PlayerInfo.Inst.m_UID)
        {
            m_HadBeadCount--;
            if (m_HadBeadCount == 0)
                m_NowVoteState = VoteState.EndVote;
            m_VoteScript.SetTotalBead(m_HadBeadCount);
        }
    }
    // 후처리
    IEnumerator ShowCeremony()
    {
        // This state is set before the first yield, so it takes effect before StartCoroutine
        // returns and blocks any repeated RecvWinner or EndVote.
        m_NowVoteState = VoteState.Complete;
        if (m_UIDToSlot.ContainsKey(m_Winner))
        {
            int slot = m_UIDToSlot[m_Winner];
            // Waits 3 seconds before rearranging the characters.
            yield return Yielders.GetSecond(3f);

            foreach (var Q in m_CharInfo)
            {
                if (Q.Value.m_UID == m_Winner)
                {
                    // Slot is the winner's key, so this moves the same character as Q.Value to the
                    // origin. Every other character is moved far away to take it out of view.
                    m_CharInfo[slot].transform.position = new Vector3(0, 0, -1f); // 캐릭터 땅에 붙이기
                    m_CharCtrl.PlayAni("Win", false, slot);
                    Q.Value.AddTitle(m_Title);   //칭호등록
                }
                else
                {
                    Q.Value.transform.position = new Vector3(500000, -50000, 0);
                }
            }

            m_VoteScript.gameObject.SetActive(false);

            m_Congratulation.SetActive(true);
            // The slot is checked again after the wait, and the text falls back to an unknown-name
            // string if it is missing.
            if (m_CharInfo.ContainsKey(slot))
            {
                m_CongratulationLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.TitleMatch_Congratulation), m_CharInfo[slot].NickName);
            }
            else
            {
                m_CongratulationLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.TitleMatch_Congratulation), TextManager.Inst.GetText(TextEnum.TitleMatch_Unknown));
            }
            // The colour passed into the format text is blue for a good title and red for a bad
            // one, as hex.
            if (m_Title.IsGoodTitle == true)
            {
                m_CongratulationLabel2.text = string.Format(TextManager.Inst.GetText(TextEnum.TitleMatch_Congratulation2), "00c0ff", m_Title.BackStr);
            }
            else
            {
                m_CongratulationLabel2.text = string.Format(TextManager.Inst.GetText(TextEnum.TitleMatch_Congratulation2), "e52222", m_Title.BackStr);
            }
            SoundManager.Inst.PlaySE(eSoundEffect.SE_Title_Winner);

            DarkChangeStage(true);

            GameObject _winSpot = UIManager.Inst.UIObj(UITYPE.WIN_SPOT);
            if (_winSpot != null)
            {
                NGUITools.SetActive(_winSpot, true);
                CustomFunction.RefreshShader(_winSpot);
                if (m_CharInfo.ContainsKey(slot))
                {
                    // The win spot is placed at the winner's world position, which is the origin
                    // set above.
                    _winSpot.transform.localPosition = m_CharInfo[slot].transform.position;
                }
                else
                {
                    _winSpot.transform.localPosition = Vector3.zero;
                }
            }

            // The 3 s and 5 s waits here add up to the same 8 seconds used by the slot-error
            // branch.
            yield return Yielders.GetSecond(5f);
            m_Congratulation.SetActive(false);

            EndClassic();
        }
        else
        {
            DEBUG.Log("슬롯오류 - ShowCeremony");
            yield return Yielders.GetSecond(8f);
            EndClassic();
        }
    }

    // 우승자 발표후 빛 꺼지기
    protected virtual void DarkChangeStage(bool isDark)
    {
        // Does nothing when the camera or background option is off. Otherwise it tints every mesh
        // and skinned mesh under the stage object to 0.2 grey, or back to white. Unity's
        // Renderer.material gives each renderer its own material instance.
        if (PlayerInfo.Inst.m_OnCamera == false || PlayerInfo.Inst.m_OnBackground == false)
            return;

        #region 스테이지 컬러 체인지
        MeshRenderer[] _meshRenderer = StageLoader.Inst.m_Obj.GetComponentsInChildren<MeshRenderer>();
        SkinnedMeshRenderer[] _skinnedMeshRenderer = StageLoader.Inst.m_Obj.GetComponentsInChildren<SkinnedMeshRenderer>();
        int MeshCount = _meshRenderer.Length;
        int SkinMeshCount = _skinnedMeshRenderer.Length;
        Color _color = default(Color);
        if (isDark == true)
        {
            _color = new Color(0.2f, 0.2f, 0.2f, 1f);
        }
        else
        {
            _color = Color.white;
        }
        
        for (int i = 0; i < MeshCount; i++)
        {
            if (_meshRenderer[i].material.HasProperty("_Color"))
            {
                Color _temp = _meshRenderer[i].material.color;
                // Only the RGB values are replaced, and each material keeps its own alpha.
                _color.a = _temp.a;
                _meshRenderer[i].material.color = _color;
            }
        }
        for (int i = 0; i < SkinMeshCount; i++)
        {
            if (_skinnedMeshRenderer[i].material.HasProperty("_Color"))
            {
                _color.a = _skinnedMeshRenderer[i].material.color.a;
                _skinnedMeshRenderer[i].material.color = _color;
            }
        }
        #endregion
    }
    // 끝!
    void EndClassic()
    {
        // Runs the end callback that StartVote stored, which sends the end packet in the classic
        // manager.
        m_EndIngameDelegate.Execute();
    }
    // 유저 강퇴처리
    void OnRemoveUser(uint _uid)
    {
        // Removing the mapping means later votes for this UID are not counted. If this UID wins,
        // the ceremony takes the slot-error branch.
        if (m_UIDToSlot.ContainsKey(_uid))
        {
            m_UIDToSlot.Remove(_uid);
        }
    }


    // 데이터유닛
    Dictionary<int, CharInfo> m_CharInfo;   // 슬롯번호로 캐릭터정보 찾아오기
    /// <summary>
    /// Filled in StartVote from the character dictionary's keys and emptied by OnRemoveUser.
    /// </summary>
    Dictionary<uint, int> m_UIDToSlot = new Dictionary<uint, int>();    // UID로 슬롯번호 찾아오기
    /// <summary>
    /// Indexed by slot key, so only slot keys 0 to 6 fit in this array.
    /// </summary>
    uint[] m_VoteCount = new uint[7];   // 칭호 획득수 카운트

    // 스크립트의 상태
    enum VoteState { Ready, NowVote, EndVote, WaitingWinner, Complete }
    /// <summary>
    /// Moves Ready, then NowVote, then EndVote once the player's own beads are spent, then
    /// WaitingWinner once the result is requested, then Complete once the ceremony starts.
    /// </summary>
    VoteState m_NowVoteState = VoteState.Ready;

    // 캐릭터 컨트롤을 위함
    CharManager_Ingame m_CharCtrl;

    // 네트워크 스크립트
    NetComponent_IngameTitleMode m_Net;

    // 델리게이트
    protected EventDelegate m_StartIngameDelegate;
    protected EventDelegate m_EndIngameDelegate;

    // 카메라 제어
    CameraCtrl_Base m_Camera;

    // 부가 데이터
    bool m_isIngamePlaying = false;  //인게임이 진행중인지
    bool m_isReqResult = false;
    /// <summary>
    /// 0 means no winner has been received yet.
    /// </summary>
    uint m_Winner;  // 우승자

    uint m_touchBeadCount;  // 구슬숫자 - 투표한정도로 계산
    uint m_HadBeadCount;    // 총 구슬갯수
    public bool m_isGetTitle
    {
        get
        {
            // A title ID of 0 counts as not yet received, and the loading routine polls this
            // property.
            return m_Net.m_TitleID != 0;
        }
    }
}
