/*
 * Drives the characters on stage in classic mode. Awake subscribes to EventHub and OnDestroy
 * unsubscribes. Init loads a dance table from the pattern's BPM, spawns a dummy prefab whose
 * children mark the stage positions, then creates and places one character per user before loading
 * dances. Hub events route score judgements to each slot's character controller, fever start and
 * end to the camera and spotlight, and rank changes to coroutines that move characters between
 * positions. The slot number is the shared key across m_CharInfo, m_CharDic, bcx and m_Mission,
 * and RemoveUser removes a slot from the dictionaries together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharManager_Classic : CharManager_Ingame
{
    // 게임이 끝났는지
    public bool m_EndGame = false;

    // 카메라 컨트롤
    CameraCtrl_Base CamCtr = null;


    /// <summary>
    /// Read from SceneManager.GameMode in Awake, so Init, AddChar and the event handlers all see
    /// the mode that was current when this component woke.
    /// </summary>
    protected GAMEMODE m_Mode;

    /// <summary>
    /// Cursor into m_FailNum, which holds the failure values passed to Result on a BAD judgement.
    /// It advances only on scores for the local player's slot and wraps to 0 once it passes the
    /// end.
    /// </summary>
    protected int m_FailIndex = 0;
    


    protected override void Awake()
    {
        base.Awake();

        // These handlers are removed in OnDestroy. Add and remove the same set together so the hub
        // never calls back into a destroyed manager.
        EventHub.Inst.OnFeverTime  += FeverTime;
        EventHub.Inst.OnChangeTop  += ChangeTop;

        m_Mode = SceneManager.GameMode;

        EventHub.Inst.OnRecvScore += Score;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        EventHub.Inst.OnFeverTime  -= FeverTime;
        EventHub.Inst.OnChangeTop  -= ChangeTop;

        EventHub.Inst.OnRecvScore -= Score;
    }

    // 초기 설정
    public virtual void Init(PatternManager_Classic _pattern, int[] _fail)
    {
        // Score indexes this array on every BAD judgement, so it needs at least one entry.
        m_FailNum = _fail;

        m_DanceTableObj = new GameObject("DanceTable");
        m_DanceTable = m_DanceTableObj.AddComponent<DanceTable>();
        float bpm = _pattern.m_Keynote.BPM;
        m_DanceTable.LoadTable(bpm, m_Mode);

        // 춤추는 사람들 오브젝트 생성
        int shadowPlayer = PlayerPrefs.GetInt("ShadowPlayer");
        // A shadow player setting of 1, or ranking mode, uses the single dummy with DummyCount 99.
        // Otherwise the prefab is picked by user count, e.g. 3 users load "Dummy/M_S_Dummy03". A
        // count outside 1 to 6 only logs an error.
        if (shadowPlayer == 1 || m_Mode == GAMEMODE.RANK_CLASSIC)
        {
            m_DummyTr = (Instantiate(Resources.Load("Dummy/M_S_Dummy_Single")) as GameObject).transform;
            DummyCount = 99;
        }
        else if (m_User.Length < 1 || m_User.Length > 6)
        {
            Debug.LogError("CharManager_Classic.Init(), m_User.Length : " + m_User.Length);
        }
        else
        {
            m_DummyTr = (Instantiate(Resources.Load("Dummy/M_S_Dummy0" + m_User.Length)) as GameObject).transform;
            DummyCount = m_User.Length;
        }

        m_CharPos = new Transform[m_DummyTr.childCount];

        for (int i = 0; i < m_CharPos.Length; i++)
        {
            m_CharPos[i]         = m_DummyTr.GetChild(i);
            // Each dummy child becomes one stage position, with its height forced to 0 so
            // characters stand on the same plane.
            m_CharPos[i].position = new Vector3(m_CharPos[i].position.x, 0, m_CharPos[i].position.z);
        }

        // 캐릭터 셋팅    
        for (int i = 0; i < m_User.Length; i++)
        {
            AddChar(m_User[i], bpm);
            // With shadow player on, the local user takes position index 0 and every other user
            // shares index 1. Otherwise user i takes index i.
            if (shadowPlayer == 1)
            {
                if (m_User[i].m_UID == PlayerInfo.Inst.m_UID)
                    SetPos(m_User[i].m_SlotNum, 0);
                else
                    SetPos(m_User[i].m_SlotNum, 1);
            }
            else
            {
                SetPos(m_User[i].m_SlotNum, i);
            }
        }

        LoadDance();
        StartCoroutine(CheckLoading());

        // The foothold is placed under the first position, keeping the prefab's own height. It is
        // only made when there is more than one user.
        if (m_User.Length != 1)
        {
            GameObject origin = Resources.Load("Prefab/foothold_1st") as GameObject;
            Vector3 pos = m_CharPos[0].position;
            pos.y = origin.transform.position.y;

            m_footHold = Instantiate(origin);
            m_footHoldTrans = m_footHold.transform;
            m_footHoldTrans.position = pos;
        }
    }


    #region 캐릭터 생성 및 설정
    // 추가
    protected override void AddChar(UserInfo _info, float _bpm)
    {
        // The character is registered under its slot in m_CharInfo, m_CharDic, bcx and m_Mission.
        // Dictionary.Add throws on a duplicate slot, so each user must have a distinct slot
        // number.
        GameObject obj = new GameObject(_info.NickName);
        CharInfo info = obj.AddComponent<CharInfo>();
        obj.GetComponent<CharRnd>().SetSlotNumber(_info.m_SlotNum);

        info.m_SlotNum = _info.m_SlotNum;
        m_CharInfo.Add(_info.m_SlotNum, info);

        CustomFunction.InputCharInfo(info, _info, true, false);

        CharCtrl_Ingame ctr = obj.AddComponent<CharCtrl_Ingame>();
        ctr.m_Slot      = _info.m_SlotNum;
        ctr.m_Gender    = _info.Gender;
        ctr.m_Figure    = _info.Figure;
        ctr.m_BPM       = _bpm;
        ctr.SetUserInfo(_info);

        m_CharDic.Add(_info.m_SlotNum, obj);
        bcx.Add(_info.m_SlotNum, ctr);

        m_Mission.Add(_info.m_SlotNum, 0);

        // 초기화
        ctr.Init(m_Mode);
    }

    // 기본 애니메이션 로드
    protected override void LoadGenericAnimation()
    {
        // 스포트라이트 설정
        SpotlightManager.Inst.Init(StageLoader.Inst.m_Obj, m_CharDic, false, StageLoader.Inst.CurrentStageInfo.InactiveAnimator);
        for (int i = 0; i < m_User.Length; i++)
        {
            // Slots that have already been removed from bcx are skipped. The second argument is
            // true only for slot 0.
            if (bcx.ContainsKey(m_User[i].m_SlotNum))
            {
                bcx[m_User[i].m_SlotNum].LoadGenericAnimation(m_Mode, m_User[i].m_SlotNum == 0);
            }
        }
    }
    #endregion
    
    #region 캐릭터 제거
    // 캐릭터 유저 제거
    protected override void RemoveUser(uint _uid)
    {
        // Every user with a matching UID is recorded as disconnected and announced, even if their
        // character object is already gone. The four dictionary entries are cleared only when the
        // object still exists.
        for (int i = 0; i < m_User.Length; i++)
        {
            if (m_User[i].m_UID == _uid)
            {
                int slotNumber = m_User[i].m_SlotNum;
                m_DisconnetUser.Add(slotNumber);
                EventHub.DisconnectUser(slotNumber);
                if (m_CharDic.ContainsKey(slotNumber))
                {
                    Destroy(m_CharDic[slotNumber]);
                    m_CharDic.Remove(slotNumber);
                    bcx.Remove(slotNumber);
                    m_CharInfo.Remove(slotNumber);
                }
            }
        }

        InGameManager_Classic inGame = FindObjectOfType<InGameManager_Classic>();
        if (inGame != null)
            inGame.UpdateTopSlot();

        // One remaining character ends the round. Ranking mode forces termination, and other
        // non-observer players get the exit shortcut.
        if (m_CharDic.Count == 1)
        {
            if (m_Mode == GAMEMODE.RANK_CLASSIC)
            {
                InGameManager_RankingMatchClassic cmp = FindObjectOfType<InGameManager_RankingMatchClassic>();
                cmp.ForcedTermination();
            }
            else if (PlayerInfo.Inst.IsObserver == false)
            {
                GameObject obj = UIManager.Inst.UIObj(UITYPE.INGAME_SHORTCUT);
                if (obj) obj.GetComponent<Ingame_Shortcut>().SetActive_Exit(true);
            }
        }
    }
    #endregion

    #region 패턴
    protected virtual void Score(uint _mission, uint _score, int _slot, MISSION_JUDGE _judge, int _feverCount, uint _combo)
    {
        // Wraps before indexing, e.g. with three fail entries, an index of 3 goes back to 0.
        if (m_FailNum.Length <= m_FailIndex)
            m_FailIndex = 0;

        if(bcx.ContainsKey(_slot))
        {
            // Only BAD plays the failure result and stores the mission value. Every judgement, BAD
            // or not, goes to HeadJudge.
            if (_judge == MISSION_JUDGE.BAD)
            {
                bcx[_slot].Result(false, m_FailNum[m_FailIndex]);

                if (m_Mission.ContainsKey(_slot))
                    m_Mission[_slot] = _mission;
                else
                    Debug.LogError("CharManager_Classic.Score() m_Mission not contains key : " + _slot);
            }
            bcx[_slot].HeadJudge(_judge);
        }

        // Advances even when the local slot has no controller. Other players' BAD judgements reuse
        // whatever entry is current.
        if(_slot == PlayerInfo.Inst.SlotNumber)
            ++m_FailIndex;
    }

    // 피버 시작 = true, 종료 = false
	private void FeverTime(bool _isFever)
    {
        // Observers get no fever camera or spotlight changes at all.
        if (PlayerInfo.Inst.IsObserver)
            return;

        // Looked up once and then cached for later fever events.
        if (CamCtr == null)
            CamCtr = FindObjectOfType<CameraCtrl_Base>();

        // 스포트라이트
        if(_isFever)
        {
            // Requires the local player's slot to still be in m_CharDic, because the indexer
            // throws otherwise.
            CamCtr.FeverCamera(PlayerPosIndex, true, m_CharDic[PlayerSlotNum].transform);

            // 스포트라이트 ON
            SpotlightManager.Inst.SetSpotlightUserSlot(PlayerSlotNum);
            SpotlightManager.Inst.OnSpotLight();

            DEBUG.Log("인덱스 : " + PlayerPosIndex);
            DEBUG.Log("슬롯 : " + PlayerSlotNum);
        }
        else
        {
            // 카메라 피버 끝나고
            if (CamCtr != null)
                CamCtr.FeverCamera(PlayerPosIndex, false, m_CharDic[PlayerSlotNum].transform);

            // 스포트라이트 OFF
            SpotlightManager.Inst.OffSpotlight();
        }
    }
    #endregion

    #region 캐릭터 위치 변경
    protected virtual void ChangeTop(int _slot1, int _slot2)
    {
        // If both slots exist, their PosIndex values are swapped and both characters are animated.
        // If only _slot2 exists, it takes PosIndex 1 and moves alone. If only _slot1 exists,
        // nothing happens.
        bool slot1 = m_CharInfo.ContainsKey(_slot1);
        bool slot2 = m_CharInfo.ContainsKey(_slot2);

        if(slot1 && slot2)
        {
            int temp = m_CharInfo[_slot1].PosIndex;
            m_CharInfo[_slot1].PosIndex = m_CharInfo[_slot2].PosIndex;
            m_CharInfo[_slot2].PosIndex = temp;

            StartCoroutine(ChangePos(m_CharDic[_slot1].transform, m_CharDic[_slot2].transform));
        }
        else if(slot2)
        {
            m_CharInfo[_slot2].PosIndex = 1;

            StartCoroutine(ChangePos(m_CharDic[_slot2].transform));
        }
    }

    // Single
    IEnumerator ChangePos(Transform _slot1Trans)
    {
        float temp = 0;
        Vector3 topPos  = m_CharPos[0].position;
        Vector3 minPos  = new Vector3(0.5f, 0, 0);

        // 변경 스피드
        float speed     = 4;

        // The counter rises by 0.04 per pass, so there are about 25 passes 0.01s apart. Each pass
        // also shifts x by 0.08, adding it in the first half and removing it in the second, which
        // produces a sideways bulge.
        while (temp <= 1)
        {
            _slot1Trans.position -= topPos * 0.01f * speed;

            if (temp <= 0.5f)
                _slot1Trans.position += minPos * 0.02f * speed;
            else
                _slot1Trans.position -= minPos * 0.02f * speed;

            temp += 0.01f * speed;
            yield return Yielders.GetSecond(0.01f);
        }

        // Snaps to the top position whatever the loop accumulated.
        _slot1Trans.position = topPos;
    }

    // Dual
    IEnumerator ChangePos(Transform _slot1Trans, Transform _slot2Trans)
    {
        float temp = 0;
        // 변경 스피드
        float speed = 4;

        // Snapshots taken before any movement. The targets swap the two x and z values while each
        // character keeps its own height.
        Vector3 lowPos  = new Vector3(_slot2Trans.position.x, _slot1Trans.position.y, _slot2Trans.position.z);
        Vector3 topPos  = new Vector3(_slot1Trans.position.x, _slot2Trans.position.y, _slot1Trans.position.z);
        Vector3 diff1   = _slot1Trans.position - _slot2Trans.position;
        Vector3 diff2   = _slot2Trans.position - _slot1Trans.position;

        // Each pass moves each character by 4% of the horizontal gap, with y left out. The
        // opposite sideways offsets make the two characters pass around each other rather than
        // through each other.
        Vector3 temp1   = new Vector3(diff1.x, 0, diff1.z) * 0.01f * speed;
        Vector3 temp2   = new Vector3(diff2.x, 0, diff2.z) * 0.01f * speed;
        Vector3 minPos  = new Vector3(0.5f, 0, 0) * 0.02f * speed;

        while (temp <= 1)
        {
            _slot1Trans.position -= temp1;
            _slot2Trans.position -= temp2;

            if (temp <= 0.5f)
            {
                _slot1Trans.position += minPos;
                _slot2Trans.position -= minPos;
            }
            else
            {
                _slot1Trans.position -= minPos;
                _slot2Trans.position += minPos;
            }

            temp += 0.01f * speed;
            yield return Yielders.GetSecond(0.01f);
        }

        // Final snap to the swapped targets, which removes any drift from the per-pass steps.
        _slot1Trans.position = lowPos;
        _slot2Trans.position = topPos;
    }
    #endregion
}
