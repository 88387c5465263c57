/*
 * Places and animates the player characters for a two-team bomb-passing dance round, and drives
 * them from server events. Each character is registered in three lookups kept in step: slot to
 * GameObject in m_CharDic, slot to controller in bcx, and UID to CharCtrl_Bubble_Bomb in
 * m_CharCtrl_UID. Handlers subscribed in Awake take the events: RecvInit_Bomb sets the first bomb
 * holder, RecvScoreBoardData_Bomb moves, shields or explodes the bomb, and Score applies
 * judgments. In dance time, Score moves the winners into a reward formation that ReturnOwnPosition
 * undoes. The bomb holder is kept at its team's top spot by swapping with the previous top
 * (TeamATop/TeamBTop). Once Ending sets m_Ending, the event handlers ignore further messages.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CharManager_Bubble_Bomb : CharManager_Bubble
{
    /// <summary>
    /// UID of the current bomb holder; 0 means no holder, which ResetBomb and Bomb both check.
    /// During dance time the handlers only store the next holder here, and ReturnOwnPosition
    /// applies it.
    /// </summary>
    UInt32 m_NowBombUser;
    /// <summary>
    /// Bomb power for m_NowBombUser; it is read back only when ReturnOwnPosition restores the bomb
    /// after dance time.
    /// </summary>
    Byte m_NowBombPower;
    TEAM m_NowBombTeam;

    // 각팀 탑부터 봄이 터질 유저
    UInt32 TeamATop;
    UInt32 TeamBTop;

    // 몬스터 트라이앵글
    public Transform[] m_TeamAPos_Start;
    public Transform[] m_TeamBPos_Start;

    /// <summary>
    /// In-game spots read from IngameDummyTR, with the same sizing rule as the start spots.
    /// </summary>
    public Transform[] m_TeamAPos_Ingame;
    public Transform[] m_TeamBPos_Ingame;

    /// <summary>
    /// Winner positions and rotations saved before the reward formation, indexed the same way as
    /// m_winnerSlotList, and restored in ReturnOwnPosition.
    /// </summary>
    private Vector3[] m_PrePosition;
    private Quaternion[] m_PreQuaternion;
    /// <summary>
    /// Set when Score sees dance time and cleared in ReturnOwnPosition. While set, bomb updates are
    /// only stored, ChangePos snaps instead of animating, and each scoreboard update restarts the
    /// dance loop.
    /// </summary>
    private bool m_isDanceTime = false;
    /// <summary>
    /// Lets the first ChangeTeamCamera call move everyone onto the in-game dummy spots.
    /// </summary>
    private bool m_firstMission = true;

    private int[] m_winnerSlotList;
    private TEAM m_winnerTeam;
    /// <summary>
    /// Flips on every Dance call, so the call picks alternately from the Success1 and Success2
    /// index arrays.
    /// </summary>
    private bool m_IsSuccessDance1 = false;
    /// <summary>
    /// Set at the start of Ending. Score, ReturnOwnPosition, ChangeTeamCamera and both scoreboard
    /// handlers return immediately once it is set.
    /// </summary>
    private bool m_Ending = false;

    /// <summary>
    /// Reward formation dummies for three, two and one winners. They are created in Init and
    /// destroyed in OnDestroy.
    /// </summary>
    private Transform m_triple;
    private Transform m_twin;
    private Transform m_solo;

    private ScoreManager_Classic_TS m_scoreMgr;
    private BombManager m_bombMgr;

    /// <summary>
    /// Delay before the next Dance call, computed from the animation lengths in Dance.
    /// </summary>
    private float m_nextAniTime = 0f;

    /// <summary>
    /// AddChar overwrites an existing entry for a repeated UID rather than throwing, unlike the
    /// slot-keyed dictionaries.
    /// </summary>
    Dictionary<UInt32, CharCtrl_Bubble_Bomb> m_CharCtrl_UID = new Dictionary<UInt32, CharCtrl_Bubble_Bomb>();

    private Transform IngameDummyTR;
    /// <summary>
    /// Last result byte from the scoreboard. ChangeTeamCamera and ReturnOwnPosition switch the
    /// camera only for particular result types.
    /// </summary>
    private byte m_preResult = 0;

    /// <summary>
    /// Handle of the pending CheckReadyState loop, so Dance can stop it before scheduling a new
    /// one.
    /// </summary>
    private Coroutine m_coroutine;

    /// <summary>
    /// Each handler added here is removed in OnDestroy; the add and remove lists must stay matched,
    /// or events would reach a destroyed manager.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        EventHub.Inst.OnRecvScore_TS += Score;
        EventHub.Inst.OnRecvScoreBoardData_Bomb += RecvScoreBoardData_Bomb;
        EventHub.Inst.OnRecvInit_Bomb += RecvInit_Bomb;
        EventHub.Inst.OnReturnOwnPosition += ReturnOwnPosition;
    }

    protected override void OnDestroy()
    {
        // Also destroys the formation and in-game dummies instantiated in Init.
        base.OnDestroy();

        EventHub.Inst.OnRecvScore_TS -= Score;
        EventHub.Inst.OnRecvScoreBoardData_Bomb -= RecvScoreBoardData_Bomb;
        EventHub.Inst.OnRecvInit_Bomb -= RecvInit_Bomb;
        EventHub.Inst.OnReturnOwnPosition -= ReturnOwnPosition;

        if (m_triple != null)
            GameObject.Destroy(m_triple.gameObject);

        if (m_twin != null)
            GameObject.Destroy(m_twin.gameObject);

        if (m_solo != null)
            GameObject.Destroy(m_solo.gameObject);

        if (IngameDummyTR != null)
            GameObject.Destroy(IngameDummyTR.gameObject);
    }

    /// <summary>
    /// Removes the user's character from every slot-keyed lookup and from the UID map, and records
    /// the slot as disconnected. The m_User entry is kept, which is why later loops over m_User
    /// check ContainsKey before touching a character.
    /// </summary>
    protected override void RemoveUser(UInt32 _uid)
    {
        for (int i = 0; i < m_User.Length; i++)
        {
            if (m_User[i].m_UID == _uid)
            {
                int slot = m_User[i].m_SlotNum;
                m_DisconnetUser.Add(slot);
                EventHub.DisconnectUser(slot);
                GameObject.Destroy(m_CharDic[slot]);
                m_CharDic.Remove(slot);
                bcx.Remove(slot);
                m_CharInfo.Remove(slot);

                m_CharCtrl_UID.Remove(_uid);
            }
        }
    }

    /// <summary>
    /// Order matters: the base Init runs first, then the dummies and position arrays are built,
    /// then characters are added and placed on the opening plane. LoadDance comes after AddChar
    /// because it assigns dances only to slots already in bcx.
    /// </summary>
    public override void Init(GAMEMODE gameMode)
    {
        m_gameMode = gameMode;

        Init();

        // 보상 연출 더미 생성
        m_triple = ((GameObject)GameObject.Instantiate(Resources.Load("Dummy/M_S_Dummy_TS_Bubble03"))).transform;
        m_twin = ((GameObject)GameObject.Instantiate(Resources.Load("Dummy/M_S_Dummy_TS_Bubble02"))).transform;
        m_solo = ((GameObject)GameObject.Instantiate(Resources.Load("Dummy/M_S_Dummy_TS_Bubble01"))).transform;

        Transform planeTR;
        Transform[] m_TeamAPlanePos;
        Transform[] m_TeamBPlanePos;

        // Picks the 6-player layout with 3 spots per team when there are more than 4 users,
        // otherwise the 4-player layout with 2 spots. Example: with 6 users, i runs 1 to 3,
        // reading children Red01 to Red03 into indices 0 to 2. A team with more users than spots
        // would index past the array.
        if (m_User.Length > 4)
        {
            m_DummyTr = ((GameObject)GameObject.Instantiate(Resources.Load("Dummy/M_S_Dummy_BS_6"))).transform;
            planeTR = ((GameObject)GameObject.Instantiate(Resources.Load("Dummy/M_S_Dummy_BS_Opening6"))).transform;
            IngameDummyTR = ((GameObject)GameObject.Instantiate(Resources.Load("Dummy/M_S_Dummy_BS_Ingame6"))).transform;
            DummyCount = m_User.Length;

            m_TeamAPos_Start = new Transform[3];
            m_TeamBPos_Start = new Transform[3];
            m_TeamAPos_Ingame = new Transform[3];
            m_TeamBPos_Ingame = new Transform[3];

            m_TeamAPlanePos = new Transform[3];
            m_TeamBPlanePos = new Transform[3];

            for (int i = 1; i < 4; i++)
            {
                m_TeamAPos_Start[i - 1] = m_DummyTr.FindChild("M_S_Red0" + i);
                m_TeamAPos_Start[i - 1].position = new Vector3(m_TeamAPos_Start[i - 1].position.x, 0f, m_TeamAPos_Start[i - 1].position.z); // y축 이동에 넘어감
                m_TeamBPos_Start[i - 1] = m_DummyTr.FindChild("M_S_Blue0" + i);
                m_TeamBPos_Start[i - 1].position = new Vector3(m_TeamBPos_Start[i - 1].position.x, 0f, m_TeamBPos_Start[i - 1].position.z);

                m_TeamAPos_Ingame[i - 1] = IngameDummyTR.FindChild("M_S_Red0" + i);
                m_TeamAPos_Ingame[i - 1].position = new Vector3(m_TeamAPos_Ingame[i - 1].position.x, 0f, m_TeamAPos_Ingame[i - 1].position.z); // y축 이동에 넘어감
                m_TeamBPos_Ingame[i - 1] = IngameDummyTR.FindChild("M_S_Blue0" + i);
                m_TeamBPos_Ingame[i - 1].position = new Vector3(m_TeamBPos_Ingame[i - 1].position.x, 0f, m_TeamBPos_Ingame[i - 1].position.z);

                m_TeamAPlanePos[i - 1] = planeTR.FindChild("M_S_Red0" + i);
                m_TeamAPlanePos[i - 1].position = new Vector3(m_TeamAPlanePos[i - 1].position.x, 0f, m_TeamAPlanePos[i - 1].position.z); // y축 이동에 넘어감
                m_TeamBPlanePos[i - 1] = planeTR.FindChild("M_S_Blue0" + i);
                m_TeamBPlanePos[i - 1].position = new Vector3(m_TeamBPlanePos[i - 1].position.x, 0f, m_TeamBPlanePos[i - 1].position.z);
            }
        }
        else
        {
            m_DummyTr = ((GameObject)GameObject.Instantiate(Resources.Load("Dummy/M_S_Dummy_BS_4"))).transform;
            planeTR = ((GameObject)GameObject.Instantiate(Resources.Load("Dummy/M_S_Dummy_BS_Opening4"))).transform;
            IngameDummyTR = ((GameObject)GameObject.Instantiate(Resources.Load("Dummy/M_S_Dummy_BS_Ingame4"))).transform;
            DummyCount = m_User.Length;

            m_TeamAPos_Start = new Transform[2];
            m_TeamBPos_Start = new Transform[2];
            m_TeamAPos_Ingame = new Transform[2];
            m_TeamBPos_Ingame = new Transform[2];

            m_TeamAPlanePos = new Transform[2];
            m_TeamBPlanePos = new Transform[2];

            for (int i = 1; i < 3; i++)
            {
                m_TeamAPos_Start[i - 1] = m_DummyTr.FindChild("M_S_Red0" + i);
                m_TeamAPos_Start[i - 1].position = new Vector3(m_TeamAPos_Start[i - 1].position.x, 0f, m_TeamAPos_Start[i - 1].position.z); // y축 이동에 넘어감
                m_TeamBPos_Start[i - 1] = m_DummyTr.FindChild("M_S_Blue0" + i);
                m_TeamBPos_Start[i - 1].position = new Vector3(m_TeamBPos_Start[i - 1].position.x, 0f, m_TeamBPos_Start[i - 1].position.z);

                m_TeamAPos_Ingame[i - 1] = IngameDummyTR.FindChild("M_S_Red0" + i);
                m_TeamAPos_Ingame[i - 1].position = new Vector3(m_TeamAPos_Ingame[i - 1].position.x, 0f, m_TeamAPos_Ingame[i - 1].position.z); // y축 이동에 넘어감
                m_TeamBPos_Ingame[i - 1] = IngameDummyTR.FindChild("M_S_Blue0" + i);
                m_TeamBPos_Ingame[i - 1].position = new Vector3(m_TeamBPos_Ingame[i - 1].position.x, 0f, m_TeamBPos_Ingame[i - 1].position.z);

                m_TeamAPlanePos[i - 1] = planeTR.FindChild("M_S_Red0" + i);
                m_TeamAPlanePos[i - 1].position = new Vector3(m_TeamAPlanePos[i - 1].position.x, 0f, m_TeamAPlanePos[i - 1].position.z); // y축 이동에 넘어감
                m_TeamBPlanePos[i - 1] = planeTR.FindChild("M_S_Blue0" + i);
                m_TeamBPlanePos[i - 1].position = new Vector3(m_TeamBPlanePos[i - 1].position.x, 0f, m_TeamBPlanePos[i - 1].position.z);
            }
        }

        int teamACount = 0;
        int teamBCount = 0;

        // Separate counters give each user the next free opening-plane spot of their own team, in
        // m_User order. Example: users A, B, A take Red spots 0 and 1 and Blue spot 0.
        for (int i = 0; i < m_User.Length; i++)
        {
            AddChar(m_User[i], KeyNoteInfo.Inst.GetBPM());
            if (m_User[i].m_Team == TEAM.TEAM_A)
            {
                m_CharDic[m_User[i].m_SlotNum].transform.position = m_TeamAPlanePos[teamACount].position;
                m_CharDic[m_User[i].m_SlotNum].transform.rotation = m_TeamAPlanePos[teamACount].rotation;

                teamACount++;
            }
            else
            {
                m_CharDic[m_User[i].m_SlotNum].transform.position = m_TeamBPlanePos[teamBCount].position;
                m_CharDic[m_User[i].m_SlotNum].transform.rotation = m_TeamBPlanePos[teamBCount].rotation;

                teamBCount++;
            }
        }

        LoadDance();

        StartCoroutine(CheckLoading());
    }

    /// <summary>
    /// Picks 10 distinct random dance indices per type for all dancers, so everyone shares the same
    /// choreography. The no-repeat list is cleared once every index has been used. Example: with 4
    /// dances, indices repeat in rounds of 4. The list is cleared between DANCE1 and DANCE2, so
    /// DANCE2 picks start from the whole DANCE2 table. DANCE2 slots are numbered 11
    /// to 20.
    /// </summary>
    protected override void LoadDance()
    {
        int danceCount = 0;
        List<int> overrapCheckList = new List<int>();

        //Dance1 / Success1

        danceCount = m_DanceTable.DanceCount(DANCETYPE.DANCE1);

        for (int i = 0; i < 10; i++)
        {
            int rndDance = 0;

            do
            {
                // This draw loop can only end because the list is cleared once it holds danceCount
                // entries, so some index is always left free to pick.
                rndDance = UnityEngine.Random.Range(0, danceCount);
            } while (overrapCheckList.Contains(rndDance));

            overrapCheckList.Add(rndDance);
            if (overrapCheckList.Count == danceCount)
                overrapCheckList.Clear();

            for (int j = 0; j < m_User.Length; j++)
            {
                if (bcx.ContainsKey(m_User[j].m_SlotNum))
                {
                    // Dance and Success share the same random index and slot number, so calling
                    // Dance(n) plays a matching pair.
                    bcx[m_User[j].m_SlotNum].SetDance(DANCETYPE.DANCE1, "Dance" + (i + 1).ToString(), rndDance, i + 1);
                    bcx[m_User[j].m_SlotNum].SetDance(DANCETYPE.SUCCESS1, "Success" + (i + 1).ToString(), rndDance, i + 1);
                }
            }
        }

        //Dance2 / Success2

        danceCount = m_DanceTable.DanceCount(DANCETYPE.DANCE2);
        overrapCheckList.Clear();

        for (int i = 0; i < 10; i++)
        {
            int rndDance = 0;

            do
            {
                rndDance = UnityEngine.Random.Range(0, danceCount);
            } while (overrapCheckList.Contains(rndDance));

            overrapCheckList.Add(rndDance);
            if (overrapCheckList.Count == danceCount)
                overrapCheckList.Clear();

            for (int j = 0; j < m_User.Length; j++)
            {
                if (bcx.ContainsKey(m_User[j].m_SlotNum))
                {
                    bcx[m_User[j].m_SlotNum].SetDance(DANCETYPE.DANCE2, "Dance" + (i + 11).ToString(), rndDance, i + 11);
                    bcx[m_User[j].m_SlotNum].SetDance(DANCETYPE.SUCCESS2, "Success" + (i + 11).ToString(), rndDance, i + 11);
                }
            }
        }
    }

    /// <summary>
    /// Registers the character under its slot in m_CharInfo, m_CharDic, bcx and m_Mission.
    /// Dictionary.Add throws on a slot already present, so a slot must be removed through
    /// RemoveUser before it is added again.
    /// </summary>
    protected override void AddChar(UserInfo _info, float _bpm)
    {
        // 게임오브젝트로 일단 만들어
        GameObject obj = new GameObject(_info.NickName);

        SceneManager.Inst.AddObject = obj;

        // 캐릭터 인포 생성
        CharInfo charInfo = obj.AddComponent<CharInfo>();
        charInfo.GetComponent<CharRnd>().SetSlotNumber(_info.m_SlotNum);
        charInfo.m_SlotNum = _info.m_SlotNum;

        m_CharInfo.Add(_info.m_SlotNum, charInfo);

        CustomFunction.InputCharInfo(charInfo, _info, true, false);

        // 캐릭컨트롤러 생성
        CharCtrl_Bubble_Bomb charCtrl = obj.AddComponent<CharCtrl_Bubble_Bomb>();

        charCtrl.m_Slot = _info.m_SlotNum;
        charCtrl.m_Gender = _info.Gender;
        charCtrl.m_Figure = _info.Figure;
        charCtrl.m_BPM = _bpm;

        m_CharDic.Add(_info.m_SlotNum, obj);

        bcx.Add(_info.m_SlotNum, charCtrl);

        // 미션
        m_Mission.Add(_info.m_SlotNum, 0);
        charCtrl.SetUserInfo(_info);
        charCtrl.Init("BubbleDance_Bomb", m_gameMode);

        charCtrl.SetTeam(_info.m_Team);

        // UID로 미니맵에서 접근할 수 있도록 추가
        if (m_CharCtrl_UID.ContainsKey(_info.m_UID))
        {
            m_CharCtrl_UID[_info.m_UID] = charCtrl;
        }
        else
        {
            m_CharCtrl_UID.Add(_info.m_UID, charCtrl);
        }
    }

    /// <summary>
    /// Restarts the looping dance. The call stops any pending reschedule, alternates between the
    /// two success arrays, and advances that array's counter with wraparound before reading it.
    /// Example: with an array of length 3 and a counter of 2, the counter goes to 3, wraps to 0,
    /// and index 0 is used.
    /// </summary>
    public override void Dance()
    {
        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
        }

        m_IsSuccessDance1 = !m_IsSuccessDance1;

        int success = 0;
        if (m_IsSuccessDance1)
        {
            m_SuccessDance1Count++;
            if (m_SuccessDance1Count >= m_SuccessDance1Array.Length)
                m_SuccessDance1Count = 0;

            success = m_SuccessDance1Array[m_SuccessDance1Count];
        }
        else
        {
            m_SuccessDance2Count++;
            if (m_SuccessDance2Count >= m_SuccessDance2Array.Length)
                m_SuccessDance2Count = 0;

            success = m_SuccessDance2Array[m_SuccessDance2Count];
        }

        Dictionary<int, CharCtrl_Ingame>.Enumerator charCtrl = bcx.GetEnumerator();

        float danceTime = 0f;
        bool first = false;

        // The duration comes from the first controller that reports animation lengths, but every
        // controller is told to dance. If none reports lengths, danceTime stays 0 and the loop
        // reschedules with no wait.
        while (charCtrl.MoveNext())
        {
            CharCtrl_Ingame ctrl = charCtrl.Current.Value;

            if (ctrl.ExistAniLength() && !first)
            {
                danceTime = ctrl.GetAniLength("Dance" + success);
                danceTime += ctrl.GetAniLength("Success" + success);

                first = true;
            }
            ctrl.Dance(success);
        }

        // Scheduling at 95% of the combined length starts the next dance just before the current
        // one ends. Example: Dance 4s plus Success 2s gives 6s, so the next call comes at 5.7s.
        m_nextAniTime = danceTime * 0.95f;

        m_coroutine = StartCoroutine(CheckReadyState());
    }

    /// <summary>
    /// Waits and calls Dance again, which starts a fresh copy of this coroutine. The loop therefore
    /// continues until Dance stops it or Ending stops all coroutines.
    /// </summary>
    IEnumerator CheckReadyState()
    {
        yield return Yielders.GetSecond(m_nextAniTime);

        Dance();
    }

    /// <summary>
    /// The camera change runs before Dance because on the first mission it also moves characters to
    /// their in-game spots.
    /// </summary>
    public override void SetCurrentMission(UInt32 missionNumber, bool isFeverMission)
    {
        m_currentMission = missionNumber;
        m_nowDanceMission = isFeverMission;
        ChangeTeamCamera();

        Dance();
    }

    /// <summary>
    /// Places a slot's character on the start spot _posNum of its team; _posNum must be below that
    /// team's spot count.
    /// </summary>
    public void SetPosToSlot(int _posNum, int _slot)
    {
        if (bcx.ContainsKey(_slot))
        {
            CharCtrl_Bubble_TS charCtrl = (CharCtrl_Bubble_TS)bcx[_slot];
            if (charCtrl.TEAM == TEAM.TEAM_A)
            {
                charCtrl.SetPos(m_TeamAPos_Start[_posNum]);
            }
            else
            {
                charCtrl.SetPos(m_TeamBPos_Start[_posNum]);
            }
        }
    }

    /// <summary>
    /// The arrays are parallel and read up to _count. A mission is recorded only on a GREAT
    /// judgment for a player who is not out, outside a fever mission. When dance time is active,
    /// the winners are moved into the reward formation and their previous transforms are saved for
    /// ReturnOwnPosition.
    /// </summary>
    void Score(bool _isComplete, int _count, UInt32[] _mission, UInt32[] _score, Byte[] _slot, MISSION_JUDGE[] _judge, UInt32[] _combo, bool[] _isOut, bool[] _isDelay)
    {
        if (m_Ending)
            return;

        // 댄스 시에는 보너스 캐릭터만 스팟라이트가 비춰져있으니, 바뀌기 전에 연출을 종료해준다.
        if (m_isDanceTime)
            SpotlightManager.Inst.OffSpotlightImmediate();

        for (int i = 0; i < _count; i++)
        {
            // Judgments for slots with no controller, such as disconnected users, are skipped.
            if (bcx.ContainsKey(_slot[i]))
            {
                if (_judge[i] == MISSION_JUDGE.GREAT && _isOut[i] == false && m_nowDanceMission == false)
                    m_Mission[_slot[i]] = _mission[i];

                bcx[_slot[i]].HeadJudge(_judge[i]);
            }
        }

        if (BubbleManager.Inst.IsDanceTime)
        {
            m_isDanceTime = true;

            // Both managers are looked up lazily on the first dance time if they were not supplied
            // earlier; m_bombMgr may already come from SetBombManager.
            if (m_scoreMgr == null)
                m_scoreMgr = FindObjectOfType<ScoreManager_Classic_TS>();

            if (m_bombMgr == null)
                m_bombMgr = FindObjectOfType<BombManager>();

            m_bombMgr.PauseDangerEffect(true);

            m_winnerTeam = m_bombMgr.GetWinner();
            m_winnerSlotList = m_scoreMgr.GetWinnerSlot(m_winnerTeam);

            // 보너스 캐릭터를 비추기 위한 스포트라이트 슬롯 지정 및 실행
            SpotlightManager.Inst.SetSpotlightUserSlot(m_winnerSlotList);
            SpotlightManager.Inst.ShowFeverEffect();
            SpotlightManager.Inst.OnSpotLight();

            StopShieldEffect();

            // Two winners use the twin formation and three use the triple; any other count,
            // including one, falls to the solo formation. Every winner slot must be in bcx,
            // because the indexer below has no ContainsKey check.
            int winnerCount = m_winnerSlotList.Length;
            Transform triangleTransform;
            switch (winnerCount)
            {
                case 2:
                    triangleTransform = m_twin;
                    break;

                case 3:
                    triangleTransform = m_triple;
                    break;

                default:
                    triangleTransform = m_solo;
                    break;
            }

            m_PrePosition = new Vector3[winnerCount];
            m_PreQuaternion = new Quaternion[winnerCount];
            // Winner i goes to child M_S_Char0(i+1). Example: the second winner goes to
            // M_S_Char02.
            for (int i = 0; i < winnerCount; i++)
            {
                m_PrePosition[i] = bcx[m_winnerSlotList[i]].transform.position;
                m_PreQuaternion[i] = bcx[m_winnerSlotList[i]].transform.rotation;

                CharCtrl_Bubble_Bomb ctrl = (CharCtrl_Bubble_Bomb)bcx[m_winnerSlotList[i]];
                Transform tr = triangleTransform.Find("M_S_Char0" + (i + 1));
                ctrl.SetPosImmediately(tr);
                ctrl.SetDanceTime(true);
            }
        }
    }

    /// <summary>
    /// Undoes the dance-time formation and depends on Score having filled m_winnerSlotList and
    /// m_PrePosition first. It then reapplies the bomb holder that was stored during dance time,
    /// moving it to the top immediately, and restores its bomb visual with the stored power.
    /// </summary>
    void ReturnOwnPosition()
    {
        if (m_Ending)
            return;

        m_bombMgr.PauseDangerEffect(false);
        m_isDanceTime = false;

        for (int i = 0; i < m_winnerSlotList.Length; i++)
        {
            if (bcx.ContainsKey(m_winnerSlotList[i]))
            {
                CharCtrl_Bubble_Bomb charCtrl = (CharCtrl_Bubble_Bomb)bcx[m_winnerSlotList[i]];
                charCtrl.SetDanceTime(false);
                charCtrl.SetPosImmediately(m_PrePosition[i], m_PreQuaternion[i]);
            }
        }

        ChangeBombPos(m_NowBombUser, m_NowBombTeam, true);

        if (m_CharCtrl_UID.ContainsKey(m_NowBombUser))
            m_CharCtrl_UID[m_NowBombUser].SetBomb(true, m_NowBombPower, true);

        // The camera follows the bomb team only when the last scoreboard result was a score or a
        // combo; after a shield it stays put.
        if (m_preResult == (byte)MESSAGE_SERVER_TO_GAME.SCORE_RESULT || m_preResult == (byte)MESSAGE_SERVER_TO_GAME.COMBO_RESULT)
        {
            EventHub.ChangeTeamCamera(m_NowBombTeam);
        }
    }

    /// <summary>
    /// The first mission moves everyone onto the in-game spots and forces m_preResult to
    /// COMBO_RESULT, so the camera jumps to the bomb team. Later calls switch the camera only if
    /// the last scoreboard result was a combo.
    /// </summary>
    private void ChangeTeamCamera()
    {
        if (m_Ending)
            return;

        if (m_firstMission)
        {
            m_firstMission = false;
            SetIngameDummyPos();
            m_preResult = (byte)MESSAGE_SERVER_TO_GAME.COMBO_RESULT;
        }

        if (m_preResult == (byte)MESSAGE_SERVER_TO_GAME.COMBO_RESULT)
        {

            EventHub.ChangeTeamCamera(m_NowBombTeam);
        }
    }

    public void StopShieldEffect()
    {
        for (int i = 0; i < m_User.Length; i++)
        {
            if (m_CharCtrl_UID.ContainsKey(m_User[i].m_UID))
                m_CharCtrl_UID[m_User[i].m_UID].ShieldEffect_Stop();
        }
    }

    /// <summary>
    /// Applies one scoreboard update. Outside dance time it moves the bomb right away; during dance
    /// time it only stores the next holder, team and power for ReturnOwnPosition and restarts the
    /// dance loop. Result values other than the three handled cases only update m_preResult.
    /// </summary>
    void RecvScoreBoardData_Bomb(Byte result, UInt32 _nowBombUser, TEAM _nowBombTeam, Byte _nowBombPower, UInt32 _nextBombUser, TEAM _nextBombTeam, Byte _nextBombPower, UInt32 teamALife, UInt32 teamBLife)
    {
        if (m_Ending)
            return;

        m_preResult = result;

        switch (result)
        {
            // 정답
            case (Byte)MESSAGE_SERVER_TO_GAME.SCORE_RESULT:

                // On a correct answer the current bomb is cleared first, so m_NowBombUser is 0
                // before SetBomb. SetBomb therefore never takes its same-holder path here.
                ResetBomb();

                if (m_isDanceTime == false)
                {
                    SetBomb(_nextBombUser, _nextBombTeam, _nextBombPower);
                    EventHub.ChangeTeamCamera(_nextBombTeam);
                }
                else
                {
                    m_NowBombUser = _nextBombUser;
                    m_NowBombTeam = _nextBombTeam;
                    m_NowBombPower = _nextBombPower;
                }

                break;

            // 연타
            case (Byte)MESSAGE_SERVER_TO_GAME.COMBO_RESULT:
                // 현재폭탄 소유자와 스코어보드 데이터의 폭탄소유자가 같을 경우 폭발시킨다.
                if (_nowBombUser == m_NowBombUser)
                    Bomb();

                if (m_isDanceTime == false)
                {
                    SetBomb(_nextBombUser, _nextBombTeam, 1);

                    // The camera switches only while the keynote is playing.
                    if(BubbleManager.Inst.IsPlayingKeynote() == true)
                        EventHub.ChangeTeamCamera(_nextBombTeam);

                    m_NowBombTeam = _nextBombTeam;
                }
                else
                {
                    m_NowBombUser = _nextBombUser;
                    m_NowBombTeam = _nextBombTeam;
                    m_NowBombPower = _nextBombPower;
                }
                break;

            // 방어
            case (Byte)MESSAGE_SERVER_TO_GAME.SHIELD_RESULT:
                if (m_isDanceTime == false)
                {
                    SetBomb(_nextBombUser, _nextBombTeam, _nextBombPower);
                    // Every teammate of the new holder, except the holder, gets the shield effect.
                    SetShield(_nextBombTeam, _nextBombUser);
                }
                else
                {
                    // During dance time the bomb visual is cleared and the next holder is only
                    // stored; ReturnOwnPosition puts it back later.
                    ResetBomb();

                    m_NowBombUser = _nextBombUser;
                    m_NowBombTeam = _nextBombTeam;
                    m_NowBombPower = _nextBombPower;
                }
                break;
        }

        if (m_isDanceTime == true)
            Dance();
    }

    /// <summary>
    /// Takes the first user of the bomb team as the initial holder. If no entry in _team matches
    /// _bombTeam, index stays 0 and the first team's user is used. The life, win, draw and lose
    /// arrays are not read.
    /// </summary>
    void RecvInit_Bomb(TEAM _bombTeam, TEAM[] _team, UInt32[] _life, UInt32[] _user1, UInt32[] _user2, UInt32[] _user3, UInt32[] _win, UInt32[] _draw, UInt32[] lose)
    {
        if (m_Ending)
            return;

        int index = 0;
        for (int i = 0; i < _team.Length; i++)
        {
            if (_team[i] == _bombTeam)
            {
                index = i;
                break;
            }
        }

        m_NowBombUser = _user1[index];
        m_NowBombTeam = _bombTeam;
    }

    public override void SetBombManager(BombManager mgr)
    {
        m_bombMgr = mgr;
    }

    /// <summary>
    /// Places users on the start spots in m_User order, and the first user of each team becomes
    /// that team's top. The bomb holder is then swapped to the top immediately and given a power-1
    /// bomb.
    /// </summary>
    public override void SetGamePos()
    {
        int currentACount = 0;
        int currentBCount = 0;

        for (int i = 0; i < m_User.Length; i++)
        {
            if (m_User[i].m_Team == TEAM.TEAM_A)
            {
                SetPos(m_User[i].m_SlotNum, currentACount, TEAM.TEAM_A, false);
                if (currentACount == 0)
                    TeamATop = m_User[i].m_UID;

                currentACount++;

            }
            else
            {
                SetPos(m_User[i].m_SlotNum, currentBCount, TEAM.TEAM_B, false);
                if (currentBCount == 0)
                    TeamBTop = m_User[i].m_UID;

                currentBCount++;
            }
        }

        // 위치 바꾸기
        ChangeBombPos(m_NowBombUser, m_NowBombTeam, true);

        // 폭탄 설정
        if (m_CharCtrl_UID.ContainsKey(m_NowBombUser))
            m_CharCtrl_UID[m_NowBombUser].SetBomb(true, 1, false);
    }

    /// <summary>
    /// Same placement on the in-game spots, but the bomb holder is swapped with the team top by
    /// exchanging transforms directly rather than through the ChangePos coroutines. If the holder
    /// is already the top, nothing moves. If the old top has no controller, the holder goes
    /// straight to the team's in-game spot 0. A team value other than A or B leaves changeUID at 0.
    /// </summary>
    private void SetIngameDummyPos()
    {
        int currentACount = 0;
        int currentBCount = 0;

        for (int i = 0; i < m_User.Length; i++)
        {
            if (m_User[i].m_Team == TEAM.TEAM_A)
            {
                SetPos(m_User[i].m_SlotNum, currentACount, TEAM.TEAM_A, true);
                if (currentACount == 0)
                    TeamATop = m_User[i].m_UID;

                currentACount++;

            }
            else
            {
                SetPos(m_User[i].m_SlotNum, currentBCount, TEAM.TEAM_B, true);
                if (currentBCount == 0)
                    TeamBTop = m_User[i].m_UID;

                currentBCount++;
            }
        }

        // 가장 위유저 != 폭탄 유저 라면 변경
        UInt32 changeUID = 0;
        if (m_NowBombTeam == TEAM.TEAM_A)
        {
            changeUID = TeamATop;
            TeamATop = m_NowBombUser;
        }
        else if (m_NowBombTeam == TEAM.TEAM_B)
        {
            changeUID = TeamBTop;
            TeamBTop = m_NowBombUser;
        }

        if (m_NowBombUser == changeUID)
            return;

        bool topExist = m_CharCtrl_UID.ContainsKey(changeUID);
        bool bombExist = m_CharCtrl_UID.ContainsKey(m_NowBombUser);

        if (topExist == true && bombExist == true)
        {
            Vector3 pos = m_CharCtrl_UID[changeUID].transform.position;
            Quaternion rot = m_CharCtrl_UID[changeUID].transform.rotation;

            m_CharCtrl_UID[changeUID].transform.position = m_CharCtrl_UID[m_NowBombUser].transform.position;
            m_CharCtrl_UID[changeUID].transform.rotation = m_CharCtrl_UID[m_NowBombUser].transform.rotation;

            m_CharCtrl_UID[m_NowBombUser].transform.position = pos;
            m_CharCtrl_UID[m_NowBombUser].transform.rotation = rot;
        }
        else if (bombExist == true)
        {
            if (m_NowBombTeam == TEAM.TEAM_A)
            {
                m_CharCtrl_UID[m_NowBombUser].transform.position = m_TeamAPos_Ingame[0].position;
                m_CharCtrl_UID[m_NowBombUser].transform.rotation = m_TeamAPos_Ingame[0].rotation;
            }
            else
            {
                m_CharCtrl_UID[m_NowBombUser].transform.position = m_TeamBPos_Ingame[0].position;
                m_CharCtrl_UID[m_NowBombUser].transform.rotation = m_TeamBPos_Ingame[0].rotation;
            }
        }
    }

    /// <summary>
    /// Slots with no character and any team other than A or B are ignored. _posNum must be within
    /// the chosen spot array.
    /// </summary>
    protected void SetPos(int _slotNum, int _posNum, TEAM _team, bool _isIngamePos)
    {
        if (m_CharDic.ContainsKey(_slotNum))
        {
            if (_team == TEAM.TEAM_A)
            {
                if (_isIngamePos == true)
                {
                    m_CharDic[_slotNum].transform.position = m_TeamAPos_Ingame[_posNum].position;
                    m_CharDic[_slotNum].transform.rotation = m_TeamAPos_Ingame[_posNum].rotation;
                }
                else
                {
                    m_CharDic[_slotNum].transform.position = m_TeamAPos_Start[_posNum].position;
                    m_CharDic[_slotNum].transform.rotation = m_TeamAPos_Start[_posNum].rotation;
                }
            }
            else if (_team == TEAM.TEAM_B)
            {
                if (_isIngamePos == true)
                {
                    m_CharDic[_slotNum].transform.position = m_TeamBPos_Ingame[_posNum].position;
                    m_CharDic[_slotNum].transform.rotation = m_TeamBPos_Ingame[_posNum].rotation;
                }
                else
                {
                    m_CharDic[_slotNum].transform.position = m_TeamBPos_Start[_posNum].position;
                    m_CharDic[_slotNum].transform.rotation = m_TeamBPos_Start[_posNum].rotation;
                }
            }
        }
    }

    private void SetShield(TEAM _nextBombTeam, UInt32 _nextBombUser)
    {
        for (int i = 0; i < m_User.Length; i++)
        {
            if (m_User[i].m_Team == _nextBombTeam && m_User[i].m_UID != _nextBombUser)
            {
                if (m_CharCtrl_UID.ContainsKey(m_User[i].m_UID))
                    m_CharCtrl_UID[m_User[i].m_UID].ShieldEffect();
            }
        }
    }

    /// <summary>
    /// A holder UID of 0 means there is no bomb to clear.
    /// </summary>
    public void ResetBomb()
    {
        if (m_NowBombUser == 0)
            return;

        if (m_CharCtrl_UID.ContainsKey(m_NowBombUser))
            m_CharCtrl_UID[m_NowBombUser].SetBomb(false, 0, false);

        m_NowBombUser = 0;
    }

    /// <summary>
    /// For the same holder the bomb power is updated first. ChangeBombPos then finds that holder
    /// already at the top and returns without moving anything, so only the effect changes.
    /// </summary>
    public void SetBomb(UInt32 _uid, TEAM _team, Byte _power)
    {
        // 현재 폭탄 이펙트 위치의 유저와 퍼센트가 일치할 경우, 위치를 바꾸지 않고 이펙트만 변경한다.
        if (m_NowBombUser == _uid)
            if (m_CharCtrl_UID.ContainsKey(_uid))
                m_CharCtrl_UID[_uid].SetBombPower(_power);

        ChangeBombPos(_uid, _team, false);

        // 폭탄 설정
        if (m_CharCtrl_UID.ContainsKey(_uid))
            m_CharCtrl_UID[_uid].SetBomb(true, _power, false);

        m_NowBombUser = _uid;
        m_NowBombTeam = _team;
    }

    /// <summary>
    /// Does nothing when there is no holder or the holder's controller has been removed.
    /// </summary>
    public void Bomb()
    {
        if (m_NowBombUser != 0)
        {
            if (m_CharCtrl_UID.ContainsKey(m_NowBombUser))
                m_CharCtrl_UID[m_NowBombUser].Bomb();
        }
    }

    public override void Opening()
    {
        Dictionary<UInt32, CharCtrl_Bubble_Bomb>.Enumerator charCtrl = m_CharCtrl_UID.GetEnumerator();

        while (charCtrl.MoveNext())
        {
            charCtrl.Current.Value.Opening();
        }
    }

    /// <summary>
    /// m_Ending is set first so that late server events are ignored, and all coroutines are stopped
    /// so that the dance loop and swap animations cannot move characters after the ending layout is
    /// applied. The 6- or 4-player ending dummy gives 3 or 2 spots, with children M_S_Ending0i.
    /// </summary>
    public override void Ending(TEAM winner)
    {
        m_bombMgr.PauseDangerEffect(true);
        m_Ending = true;
        StopShieldEffect();

        StopAllCoroutines();

        Transform planeTR;
        Transform[] m_TeamAPlanePos;

        if (m_User.Length > 4)
        {
            planeTR = ((GameObject)GameObject.Instantiate(Resources.Load("Dummy/M_S_Dummy_BS_Ending6"))).transform;

            m_TeamAPos_Start = new Transform[3];
            m_TeamAPlanePos = new Transform[3];

            for (int i = 1; i < 4; i++)
            {
                m_TeamAPlanePos[i - 1] = planeTR.FindChild("M_S_Ending0" + i);
                m_TeamAPlanePos[i - 1].position = new Vector3(m_TeamAPlanePos[i - 1].position.x, 0f, m_TeamAPlanePos[i - 1].position.z); // y축 이동에 넘어감
            }
        }
        else
        {
            planeTR = ((GameObject)GameObject.Instantiate(Resources.Load("Dummy/M_S_Dummy_BS_Ending4"))).transform;

            m_TeamAPlanePos = new Transform[2];

            for (int i = 1; i < 3; i++)
            {
                m_TeamAPlanePos[i - 1] = planeTR.FindChild("M_S_Ending0" + i);
                m_TeamAPlanePos[i - 1].position = new Vector3(m_TeamAPlanePos[i - 1].position.x, 0f, m_TeamAPlanePos[i - 1].position.z); // y축 이동에 넘어감
            }
        }


        // A draw (NONE) is shown as a Team A win.
        if (winner == TEAM.NONE)
            winner = TEAM.TEAM_A;

        int winnerTeamCount = 0;
        int team = 0;

        // winnerTeamCount advances for every user of the winning team, even one without a
        // character, so spots follow m_User order. team counts only characters actually placed.
        for (int i = 0; i < m_User.Length; i++)
        {
            if (m_User[i].m_Team == winner)
            {
                if (m_CharDic.ContainsKey(m_User[i].m_SlotNum))
                {
                    m_CharDic[m_User[i].m_SlotNum].transform.position = m_TeamAPlanePos[winnerTeamCount].position;
                    m_CharDic[m_User[i].m_SlotNum].transform.rotation = m_TeamAPlanePos[winnerTeamCount].rotation;

                    team++;
                }
                winnerTeamCount++;
            }
        }

        // If no character of the winning team is left, for example because all of them
        // disconnected, the other team is placed and passed to the controllers as the winner
        // instead.
        if (team == 0)
        {
            if (winner == TEAM.TEAM_A)
                winner = TEAM.TEAM_B;
            else
                winner = TEAM.TEAM_A;


            winnerTeamCount = 0;

            for (int i = 0; i < m_User.Length; i++)
            {
                if (m_User[i].m_Team == winner)
                {
                    if (m_CharDic.ContainsKey(m_User[i].m_SlotNum))
                    {
                        m_CharDic[m_User[i].m_SlotNum].transform.position = m_TeamAPlanePos[winnerTeamCount].position;
                        m_CharDic[m_User[i].m_SlotNum].transform.rotation = m_TeamAPlanePos[winnerTeamCount].rotation;
                    }
                    winnerTeamCount++;
                }
            }
        }

        Dictionary<UInt32, CharCtrl_Bubble_Bomb>.Enumerator charCtrl = m_CharCtrl_UID.GetEnumerator();

        while (charCtrl.MoveNext())
        {
            charCtrl.Current.Value.Ending(winner);
        }

        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
        }
    }

    // 위치 변경
    void ChangeBombPos(UInt32 _uid1, TEAM _team, bool isImmediate = false)
    {
        UInt32 _uid2 = 0;

        if (_team == TEAM.TEAM_A)
        {
            _uid2 = TeamATop;
            TeamATop = _uid1;
        }
        else if (_team == TEAM.TEAM_B)
        {
            _uid2 = TeamBTop;
            TeamBTop = _uid1;
        }

        if (_uid1 == _uid2)
            return;

        bool slot1Exist = m_CharCtrl_UID.ContainsKey(_uid2);
        bool slot2Exist = m_CharCtrl_UID.ContainsKey(_uid1);

        if (slot1Exist == true && slot2Exist == true)
            StartCoroutine(ChangePos(m_CharCtrl_UID[_uid2].transform, m_CharCtrl_UID[_uid1].transform, isImmediate));
        else if (slot2Exist == true)
            StartCoroutine(ChangePos(m_CharCtrl_UID[_uid1].transform, _team, isImmediate));
    }

    /// <summary>
    /// Moves one character to the team's start spot 0. An immediate call or dance time snaps it
    /// there while keeping its current height. Otherwise it steps every 0.01s, shifting sideways in
    /// x for the first half and back for the second, and ends by setting the exact target position.
    /// </summary>
    IEnumerator ChangePos(Transform _slot1Trans, TEAM _team, bool isImmediate = false)
    {
        Vector3 topPos = Vector3.zero;
        float temp = 0f;
        float speed = 4f;

        if (_team == TEAM.TEAM_A)
            topPos = m_TeamAPos_Start[0].position;
        else if (_team == TEAM.TEAM_B)
            topPos = m_TeamBPos_Start[0].position;

        if (isImmediate == true || m_isDanceTime == true)
        {
            topPos = new Vector3(topPos.x, _slot1Trans.position.y, topPos.z);
            _slot1Trans.position = topPos;
            yield break;
        }

        Vector3 minPos = new Vector3(0.5f, 0f, 0f);

        // temp rises by 0.04 per step from 0 while it is at most 1, so the loop runs about 25
        // steps before the final assignment.
        while (temp <= 1f)
        {
            _slot1Trans.position -= topPos * 0.01f * speed;

            if (temp <= 0.5f)
                _slot1Trans.position += minPos * 0.02f * speed;
            else
                _slot1Trans.position -= minPos * 0.02f * speed;

            temp += 0.01f * speed;

            yield return Yielders.GetSecond(0.01f);
        }

        _slot1Trans.position = topPos;
    }

    /// <summary>
    /// Swaps two characters in the xz plane, each keeping its own height. lowPos and topPos are the
    /// final targets.
    /// </summary>
    IEnumerator ChangePos(Transform _slot1Trans, Transform _slot2Trans, bool isImmediate = false)
    {
        float temp = 0f;
        float speed = 4f;

        Vector3 lowPos = new Vector3(_slot2Trans.position.x, _slot1Trans.position.y, _slot2Trans.position.z);
        Vector3 topPos = new Vector3(_slot1Trans.position.x, _slot2Trans.position.y, _slot1Trans.position.z);

        if (isImmediate == true || m_isDanceTime == true)
        {
            _slot1Trans.position = lowPos;
            _slot2Trans.position = topPos;
            yield break;
        }

        // Each step moves each character 4% of the xz gap toward the other, so about 25 steps
        // cover the whole distance. Example: a 2-unit x gap means 0.08 per step. The opposite x
        // offsets arc the two apart and back so they pass each other, and the last two assignments
        // snap both to their exact targets.
        Vector3 diff1 = _slot1Trans.position - _slot2Trans.position;
        Vector3 diff2 = _slot2Trans.position - _slot1Trans.position;

        Vector3 temp1 = new Vector3(diff1.x, 0f, diff1.z) * 0.01f * speed;
        Vector3 temp2 = new Vector3(diff2.x, 0f, diff2.z) * 0.01f * speed;
        Vector3 minPos = new Vector3(0.5f, 0f, 0f) * 0.02f * speed;

        while (temp <= 1f)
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

        _slot1Trans.position = lowPos;
        _slot2Trans.position = topPos;
    }
}
