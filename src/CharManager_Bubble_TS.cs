/*
 * Runs the characters of the team survival bubble mode. Init places each user on one of three red
 * or blue positions taken from a loaded dummy layout, then gives every character the same randomly
 * drawn dance set. Dance runs a self-restarting loop that alternates between the two success-dance
 * sequences and sets its own next start from the clip lengths. EventHub events do the rest:
 * OutChar puts eliminated characters in the bucket pose on their team's out positions, Score
 * applies judgements and, in dance time, poses the winners on a layout, RoundComplete brings out
 * characters back, and ReturnOwnPosition restores the winners. CountTeamA and CountTeamB serve
 * both initial placement and out placement, so they are reset between the two.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// SingBubble Team Survival 전용 캐릭터 매니저
/// </summary>
public class CharManager_Bubble_TS : CharManager_Bubble
{
    public Transform[] m_TeamAPos; //팀 A의 기본 포지션 배열
    public Transform[] m_TeamAFailPos; //팀 A의 이탈자 포지션 배열
    public Transform[] m_TeamBPos; //팀 B의 기본 포지션 배열
    public Transform[] m_TeamBFailPos; //팀 B의 이탈자 포지션 배열

    /// <summary>
    /// Used first as the next free base-position index while AddChar runs, then as the next free
    /// out-position index in OutChar; reset to 0 after initial placement and again in
    /// RoundComplete.
    /// </summary>
    private int CountTeamA; //팀A의 캐릭터 수
    private int CountTeamB; //팀B의 캐릭터 수

    /// <summary>
    /// Set when Score sees the bubble dance time begin and cleared by ReturnOwnPosition; while
    /// true, the next Score call turns the spotlight off at once.
    /// </summary>
    private bool m_isDanceTime;
    
    /// <summary>
    /// Winner slots and team from the score manager, filled only in Score's dance-time branch;
    /// ReturnOwnPosition reads them, so it depends on that branch having run first.
    /// </summary>
    int[] m_winnerSlotList;
    TEAM m_winnerTeam;
    
    ScoreManager_Classic_TS m_scoreMgr;
    
    // NOTE.우승자 춤은 3명 = triple, 2명 = twin, 1명 = solo
    Transform m_triple, m_twin, m_solo;

    int m_recvMission;

    /// <summary>
    /// A slot enters this list once per round, which keeps OutChar and OutPlayer from firing twice
    /// for the same character; RoundComplete empties it.
    /// </summary>
    List<int> m_OutList = new List<int>(); //현재 아웃된 유저들
    bool m_IsSuccessDance1;

    /// <summary>
    /// Delay before CheckReadyState starts the next dance, computed in Dance.
    /// </summary>
    float m_nextAniTime;

    protected override void Awake()
    {
        base.Awake();
        // Each handler added here is removed in OnDestroy, so the manager gets no events after it
        // is destroyed.
        EventHub.Inst.OnOutChar += OutChar;
        EventHub.Inst.OnRecvScore_TS += Score;
        EventHub.Inst.OnRoundComplete += RoundComplete;
        EventHub.Inst.OnReturnOwnPosition += ReturnOwnPosition;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventHub.Inst.OnOutChar -= OutChar;
        EventHub.Inst.OnRecvScore_TS -= Score;
        EventHub.Inst.OnRoundComplete -= RoundComplete;
        EventHub.Inst.OnReturnOwnPosition -= ReturnOwnPosition;
        // The three winner layouts are created in Init as separate scene objects, so they are
        // destroyed here with the manager.
        if (m_triple != null) Destroy(m_triple.gameObject);
        if (m_twin != null) Destroy(m_twin.gameObject);
        if (m_solo != null) Destroy(m_solo.gameObject);
    }

    /// <summary>
    /// 캐릭터 삭제
    /// </summary>
    /// <param name="_uid">삭제할 캐릭터의 uid번호</param>
    protected override void RemoveUser(uint _uid)
    {
        // The loop does not stop at the first match, so every user entry with this UID is cleaned
        // up; the slot is recorded as disconnected and dropped from all three lookups, but the
        // m_User array keeps its entry.
        for (int i = 0; i < m_User.Length; i++)
        {
            if (m_User[i].m_UID == _uid)
            {
                int num = m_User[i].m_SlotNum;
                m_DisconnetUser.Add(num);
                EventHub.DisconnectUser(num);
                Destroy(m_CharDic[num]);
                m_CharDic.Remove(num);
                bcx.Remove(num);
                m_CharInfo.Remove(num);
            }
        }
    }

    /// <summary>
    /// 초기화 함수
    /// </summary>
    public override void Init(GAMEMODE gameMode)
    {
        m_gameMode = gameMode;

        // The base setup runs first so later steps can use what it prepares.
        Init();

        // 캐릭터 위치 더비 로드
        m_DummyTr = (Instantiate(Resources.Load("Dummy/M_S_Dummy_Team Survival")) as GameObject).transform; //기본 포지션

        m_triple = (Instantiate(Resources.Load("Dummy/M_S_Dummy_TS_Bubble03")) as GameObject).transform;
        m_twin = (Instantiate(Resources.Load("Dummy/M_S_Dummy_TS_Bubble02")) as GameObject).transform;
        m_solo = (Instantiate(Resources.Load("Dummy/M_S_Dummy_TS_Bubble01")) as GameObject).transform;

        // Three base positions and two out positions per team, matching the children looked up
        // below.
        m_TeamAPos = new Transform[3];
        m_TeamBPos = new Transform[3];
        m_TeamAFailPos = new Transform[2];
        m_TeamBFailPos = new Transform[2];

        // 순회하면서 포지션 추가
        int i;
        // i runs 1 to 3 to build child names such as M_S_Red01; each found position is flattened
        // to y = 0 so characters stand on the floor plane.
        for (i = 1; i < 4; ++i)
        {
            // TEAM A
            m_TeamAPos[i - 1] = m_DummyTr.FindChild("M_S_Red0" + i);
            m_TeamAPos[i - 1].position = new Vector3(m_TeamAPos[i - 1].position.x, 0.0f, m_TeamAPos[i - 1].position.z);

            // TEAM B
            m_TeamBPos[i - 1] = m_DummyTr.FindChild("M_S_Blue0" + i);
            m_TeamBPos[i - 1].position = new Vector3(m_TeamBPos[i - 1].position.x, 0.0f, m_TeamBPos[i - 1].position.z);

            // Only two out positions exist per team, so they are filled on the first two passes.
            if (i < 3)
            {
                m_TeamAFailPos[i - 1] = m_DummyTr.FindChild("M_S_RedOut0" + i);
                m_TeamAFailPos[i - 1].position = new Vector3(m_TeamAFailPos[i - 1].position.x, 0.0f, m_TeamAFailPos[i - 1].position.z);

                m_TeamBFailPos[i - 1] = m_DummyTr.FindChild("M_S_BlueOut0" + i);
                m_TeamBFailPos[i - 1].position = new Vector3(m_TeamBFailPos[i - 1].position.x, 0.0f, m_TeamBFailPos[i - 1].position.z);
            }
        }

        // 캐릭터 초기화
        for (i = 0; i < m_User.Length; i++)
        {
            // AddChar reads CountTeamA and CountTeamB as base-position indices, so these calls
            // must come before the counters are reset below.
            AddChar(m_User[i], KeyNoteInfo.Inst.GetBPM());
        }

        // 나가는 인원 구하기
        switch (m_User.Length)
        {
            // Two users per step: 1 or 2 users give 1, 3 or 4 give 2, 5 or 6 give 3; any other
            // count leaves DummyCount unchanged.
            case 1:
            case 2:
                DummyCount = 1;
                break;
            
            case 3:
            case 4:
                DummyCount = 2;
                break;
            
            case 5:
            case 6:
                DummyCount = 3;
                break;
        }

        CountTeamA = 0;
        CountTeamB = 0;

        // LoadDance writes dances into the controllers in bcx, so it runs after every AddChar.
        LoadDance();

        StartCoroutine(CheckLoading());
    }

    /// <summary>
    /// 로딩 함수
    /// </summary>
    protected override void LoadDance()
    {
        // Draws 10 dance indices per type without repeats until every index has been used, then
        // starts over. prevList is cleared before the DANCE2 draws, so they start from the whole
        // DANCE2 table. Every character gets the same index, keeping all of them in sync; triggers
        // are Dance1..10 and Dance11..20.
        int _rand = 0;

        List<int> prevList = new List<int>();

        _rand = m_DanceTable.DanceCount(DANCETYPE.DANCE1);

        for (int i = 0; i < 10; i++)
        {
            int temp;

            while (true)
            {
                // Random.Range with int arguments excludes the upper bound, so temp lies in 0 to
                // _rand minus 1; the loop retries until it finds an index not yet in prevList.
                temp = UnityEngine.Random.Range(0, _rand);

                if (!prevList.Contains(temp))
                {
                    prevList.Add(temp);

                    // Once every index has been drawn, the list is emptied so later draws may
                    // repeat; with 4 dances, draws 1 to 4 are all different and draw 5 starts a
                    // new cycle.
                    if (prevList.Count == _rand)
                        prevList.Clear();

                    break;
                }
            }

            for (int j = 0; j < m_User.Length; j++)
            {
                if (bcx.ContainsKey(m_User[j].m_SlotNum))
                {
                    // The dance and its success clip share the same drawn index and trigger
                    // number.
                    bcx[m_User[j].m_SlotNum].SetDance(DANCETYPE.DANCE1, "Dance" + (i + 1), temp, i + 1);
                    bcx[m_User[j].m_SlotNum].SetDance(DANCETYPE.SUCCESS1, "Success" + (i + 1), temp, i + 1);
                }
            }
        }

        _rand = m_DanceTable.DanceCount(DANCETYPE.DANCE2);
        prevList.Clear();

        for (int i = 0; i < 10; i++)
        {
            int temp;

            while (true)
            {
                temp = UnityEngine.Random.Range(0, _rand);

                if (!prevList.Contains(temp))
                {
                    prevList.Add(temp);

                    if (prevList.Count == _rand)
                        prevList.Clear();

                    break;
                }
            }

            for (int j = 0; j < m_User.Length; j++)
            {
                if (bcx.ContainsKey(m_User[j].m_SlotNum))
                {
                    bcx[m_User[j].m_SlotNum].SetDance(DANCETYPE.DANCE2, "Dance" + (i + 11), temp, i + 11);
                    bcx[m_User[j].m_SlotNum].SetDance(DANCETYPE.SUCCESS2, "Success" + (i + 11), temp, i + 11);
                }
            }
        }
    }

    /// <summary>
    /// 캐릭터 추가
    /// </summary>
    protected override void AddChar(UserInfo _info, float _bpm)
    {
        GameObject pl = new GameObject(_info.NickName);
        SceneManager.Inst.AddObject = pl;

        CharInfo _charInfo = pl.AddComponent<CharInfo>();
        // The team's running count picks the base position, so the first team A user takes
        // m_TeamAPos[0] and the third takes m_TeamAPos[2]; any team other than TEAM_A is placed on
        // the blue side.
        _charInfo.GetComponent<CharRnd>().SetSlotNumber(_info.m_SlotNum);

        // 팀 A, B별 캐릭터 초기 보드 설정
        if (_info.m_Team == TEAM.TEAM_A)
        {
            pl.transform.position = m_TeamAPos[CountTeamA].position;
            pl.transform.rotation = m_TeamAPos[CountTeamA].rotation;
            CountTeamA++;
        }
        else
        {
            pl.transform.position = m_TeamBPos[CountTeamB].position;
            pl.transform.rotation = m_TeamBPos[CountTeamB].rotation;
            CountTeamB++;
        }

        _charInfo.m_SlotNum = _info.m_SlotNum;
        m_CharInfo.Add(_info.m_SlotNum, _charInfo);
        CustomFunction.InputCharInfo(_charInfo, _info, true, false);

        CharCtrl_Bubble_TS _charControl = pl.AddComponent<CharCtrl_Bubble_TS>();
        _charControl.m_Slot = _info.m_SlotNum;
        _charControl.m_Gender = _info.Gender;
        _charControl.m_Figure = _info.Figure;
        _charControl.m_BPM = _bpm;
        _charControl.TEAM = _info.m_Team;

        m_CharDic.Add(_info.m_SlotNum, pl);
        bcx.Add(_info.m_SlotNum, _charControl);

        // Each slot's last perfect mission starts at 0; Score updates it.
        m_Mission.Add(_info.m_SlotNum, 0);

        // Init runs last, after the controller is registered in bcx, and loads and rigs the bucket
        // model onto this character.
        _charControl.Init("BubbleDance_TS", m_gameMode);
    }

    /// <summary>
    /// 댄스 컨트롤 함수
    /// </summary>
    public override void Dance()
    {
        // Stops the pending timer so only one dance loop runs, even when SetCurrentMission calls
        // this while a wait is still going.
        if(m_coroutine != null) StopCoroutine(m_coroutine);
        
        // The flag flips on each call, so calls alternate between the two success arrays; the
        // first call after start uses array 1.
        m_IsSuccessDance1 = !m_IsSuccessDance1;
        
        int _rand;
        if (m_IsSuccessDance1)
        {
            // The index moves forward before it is read and wraps at the end; with 10 entries,
            // index 9 becomes 10 and wraps to 0.
            m_SuccessDance1Count++;
            if (m_SuccessDance1Count >= m_SuccessDance1Array.Length)
                m_SuccessDance1Count = 0;
            _rand = m_SuccessDance1Array[m_SuccessDance1Count];
        }
        else
        {
            m_SuccessDance2Count++;
            if(m_SuccessDance2Count >= m_SuccessDance2Array.Length)
                m_SuccessDance2Count = 0;
            _rand = m_SuccessDance2Array[m_SuccessDance2Count];
        }
        
        Dictionary<int, CharCtrl_Ingame>.Enumerator dic_enum = bcx.GetEnumerator();

        float specialTime = 0f;

        int num;
        CharCtrl_Ingame ccx;

        List<int> list = new List<int>();

        bool _isArraytime = false;

        while (dic_enum.MoveNext())
        {
            num = dic_enum.Current.Key;
            ccx = dic_enum.Current.Value;

            // 댄스 남은 시간만 받아옴
            if (ccx.ExistAniLength() && !_isArraytime)
            {
                specialTime = ccx.GetAniLength("Dance" + _rand);
                specialTime += ccx.GetAniLength("Success" + _rand);

                _isArraytime = true;
            }

			// Characters that failed the current mission are left out of this dance;
			// SetCurrentMission clears the list for each new mission.
			if(m_failUserSlotList.Contains(num))
				continue;
			
            list.Add(num);
        }

        var length = list.Count;
        for (int i = 0; i < length; i++)
        {
            if (bcx.ContainsKey(list[i]))
                bcx[list[i]].Dance(_rand);
        }

        // The next dance starts at 95% of the combined length, so with a 4 s dance and a 2 s
        // success clip it starts after 5.7 s; with no lengths found the wait is 0.
        m_nextAniTime = specialTime * 0.95f;
        m_coroutine = StartCoroutine(CheckReadyState());
    }
    
    Coroutine m_coroutine;

    IEnumerator CheckReadyState()
    {
        // After the wait this calls Dance, which starts a new wait, so the loop keeps going until
        // the coroutine is stopped.
        yield return Yielders.GetSecond(m_nextAniTime);
        Dance();
    }

    /// <summary>
    /// 새로운 미션 번호를 각각 캐릭터에게 지정해주는 함수
    /// </summary>
    public override void SetCurrentMission(uint missionNumber, bool isFeverMission)
    {
        m_currentMission   = missionNumber;
        m_nowDanceMission  = isFeverMission;
        
        // A new mission lets every character dance again, and the loop restarts at once with the
        // next dance.
        m_failUserSlotList.Clear();
        
        Dance();
    }

    /// <summary>
    /// 넘어온 크기 및 번호에 맞는 포지션 설정
    /// </summary>
    /// <param name="_posNum">포지션 번호</param>
    /// <param name="_slot">슬롯 번호</param>
    public void SetPosToSlot(int _posNum, int _slot)
    {
        // Unknown slots are ignored; _posNum indexes the team's three base positions, and the
        // controller ignores the move while it is in dance time.
        if (bcx.ContainsKey(_slot))
        {
            CharCtrl_Bubble_TS charBubble = (CharCtrl_Bubble_TS)(bcx[_slot]);
            if (charBubble.TEAM == TEAM.TEAM_A)
                charBubble.SetPos(m_TeamAPos[_posNum]);
            else
                charBubble.SetPos(m_TeamBPos[_posNum]);
        }
    }

    /// <summary>
    /// 캐릭터를 퇴장시키기 위함
    /// </summary>
    /// <param name="_slot">해당 슬롯 넘버</param>
    void OutChar(int _slot)
    {
        if (bcx.ContainsKey(_slot))
        {
            CharCtrl_Bubble_TS charBubble = (CharCtrl_Bubble_TS)(bcx[_slot]);
            // An already out character returns here, so the team's out counter moves forward only
            // once per character.
            if (charBubble.IsOut)
                return;

            if (charBubble.TEAM == TEAM.TEAM_A)
            {
                // Out puts the bucket on first; the stored count lets ReturnOwnPosition send the
                // character back to this same out position later.
                charBubble.Out();
                charBubble.SetOutPosCount(CountTeamA);
                charBubble.SetPos(m_TeamAFailPos[CountTeamA]);
                CountTeamA++;
            }
            else
            {
                charBubble.Out();
                charBubble.SetOutPosCount(CountTeamB);
                charBubble.SetPos(m_TeamBFailPos[CountTeamB]);
                CountTeamB++;
            }
        }
    }

    /// <summary>
    /// 결과를 받아왔을 때 실행되는 함수
    /// </summary>
    /// <param name="_isComplete">올 퍼펙트 체크</param>
    /// <param name="_count">결과 개수</param>
    /// <param name="_mission">미션 번호</param>
    /// <param name="_score">점수</param>
    /// <param name="_slot">슬롯 번호</param>
    /// <param name="_judge">판정</param>
    /// <param name="_combo">콤보</param>
    /// <param name="_isOut">각 캐릭터의 아웃 상태</param>
    void Score(bool _isComplete, int _count, uint[] _mission, uint[] _score, byte[] _slot, MISSION_JUDGE[] _judge, uint[] _combo, bool[] _isOut, bool[] _isDelay)
    {
        // A spotlight still on from the last dance time is switched off at once when the next
        // results arrive.
        if (m_isDanceTime)
        {
            SpotlightManager.Inst.OffSpotlightImmediate ();
        }

        m_recvMission++;

        for (int i = 0; i < _count; i++)
        {
            if (bcx.ContainsKey(_slot[i]))
            {
                // A slot's mission number is recorded only for a perfect judgement from a
                // character that is not out, and never during a dance mission.
                if (_judge[i] == MISSION_JUDGE.PERFECT && !_isOut[i] && !m_nowDanceMission)
                    m_Mission[_slot[i]] = _mission[i];

                bcx[_slot[i]].HeadJudge(_judge[i]);
            }

            // Elimination is handled once per slot per round; when the result is an all-perfect
            // round, no one is marked out.
            if (!m_OutList.Contains(_slot[i]))
            {
                if (_isOut[i] && !_isComplete)
                {
                    m_OutList.Add(_slot[i]);

                    if (!_isComplete)
                    {
                        EventHub.OutChar(_slot[i]);

                    }

                    // When the eliminated slot belongs to the local player, the player-out event
                    // is raised as well.
                    if (m_CharInfo.ContainsKey ((int)_slot [i]) && m_CharInfo [(int)_slot [i]].m_UID == PlayerInfo.Inst.m_UID)
                    {
                        EventHub.OutPlayer ();
                    }
                }
            }
        }

        // The dance-time branch sets up the winners' dance and runs after the results above have
        // been applied.
        if (BubbleManager.Inst.IsDanceTime ) {
            m_isDanceTime = true;
            
            // The score manager is looked up once and then reused.
            if(m_scoreMgr == null)
                m_scoreMgr = FindObjectOfType<ScoreManager_Classic_TS>();

            m_winnerTeam = m_scoreMgr.m_WinnerTeam;
            m_winnerSlotList   = m_scoreMgr.GetWinnerSlot();
            
            SpotlightManager.Inst.SetSpotlightUserSlot(m_winnerSlotList);
            SpotlightManager.Inst.ShowFeverEffect();
            SpotlightManager.Inst.OnSpotLight();

            // The first character in bcx that is not out serves as the animation reference; if
            // every character is out, no one is resumed.
            int firstPlayerNum = -1;
            Dictionary<int, CharCtrl_Ingame>.Enumerator dic_enum = bcx.GetEnumerator();
            while (dic_enum.MoveNext())
            {
                if (!m_OutList.Contains(dic_enum.Current.Key))
                {
                    firstPlayerNum = dic_enum.Current.Key;
                    break;
                }
            }

            // winner 댄스와 loser 댄스의 각기 다른 애니메이션 시간 체크 문제를 해결하는 부분
            // 이긴 팀, 진팀의 각 댄스를 종료하고 이긴팀의 턴 시작
            if (firstPlayerNum != -1)
            {
                int aniHash = 0;
                if (bcx.ContainsKey(firstPlayerNum))
                {
                    // Out characters on the winning team take off the bucket and jump to the same
                    // dance state and normalized time as the reference, so they dance in sync with
                    // it.
                    float time =((CharCtrl_Bubble_TS)bcx[firstPlayerNum]).GetAnimationPlayTime(out aniHash);
                    for (int i = 0; i < m_OutList.Count; i++)
                    {
                        if (bcx.ContainsKey(m_OutList[i]))
                        {
                            CharCtrl_Bubble_TS b = (CharCtrl_Bubble_TS)bcx[m_OutList[i]];
                            if (b != null)
                            {
								if(b.TEAM == m_winnerTeam)
									b.ResumeDance(aniHash, time);
							}
                        }
                    }
                }
            }

            int length = m_winnerSlotList.Length;
            
            Transform aScreen;
            // Two winners use the twin layout, three the triple layout, and any other count the
            // solo layout.
            switch (length)
            {
                case 2:
                    aScreen = m_twin;
                    break;
                
                case 3:
                    aScreen = m_triple;
                    break;
                
                default:
                    aScreen = m_solo;
                    break;
            }

            // 위너팀 캐릭터 춤 세팅 
            for (int i = 0; i < length; i++)
            {
                // Each winner is moved at once to the layout child M_S_Char01, M_S_Char02 and so
                // on, then flagged for dance time so SetPos calls are ignored until
                // ReturnOwnPosition.
                CharCtrl_Bubble_TS charBubble = (CharCtrl_Bubble_TS)(bcx[m_winnerSlotList[i]]);
                Transform dummy = aScreen.Find("M_S_Char0" + (i + 1));
                charBubble.SetPosImmediately(dummy);
                charBubble.SetDanceTime(true);
            }
        }
    }

    /// <summary>
    /// 라운드를 완료시켰을 때 다음 라운드를 위한 세팅
    /// </summary>
    void RoundComplete()
    {
        int firstPlayerNum = -1;
        Dictionary<int, CharCtrl_Ingame>.Enumerator dic_enum = bcx.GetEnumerator();
        while (dic_enum.MoveNext())
        {
            if (!m_OutList.Contains(dic_enum.Current.Key))
            {
                firstPlayerNum = dic_enum.Current.Key;
                break;
            }
        }

        int aniHash = 0;
        // Out characters resume at the reference's dance state and normalized time; with no
        // reference, time stays 0 and the loop below does not run.
        float time = firstPlayerNum != -1 ? ((CharCtrl_Bubble_TS)bcx[firstPlayerNum]).GetAnimationPlayTime(out aniHash) : 0f;

        for (int i = 0; firstPlayerNum != -1 && i < m_OutList.Count; i++)
        {
            if (bcx.ContainsKey(m_OutList[i]))
            {
                CharCtrl_Bubble_TS ccx = (CharCtrl_Bubble_TS)bcx[m_OutList[i]];
                ccx.ResumeDance(aniHash, time);
            }
        }

        // Resetting the counters makes the next round's eliminations fill the out positions from
        // index 0 again.
        CountTeamA = 0;
        CountTeamB = 0;

        m_OutList.Clear();
    }

    void ReturnOwnPosition()
    {
        m_isDanceTime = false;
        
        // Winners leave their layout spots: those on the out list put the bucket back on and go to
        // their stored out position, the rest go to their team's base position at their index in
        // the winner list.
        for (int i = 0; i < m_winnerSlotList.Length; i++)
        {
            if (bcx.ContainsKey(m_winnerSlotList[i]))
            {
                CharCtrl_Bubble_TS charBubble = (CharCtrl_Bubble_TS)bcx[m_winnerSlotList[i]];

                charBubble.SetDanceTime(false);

                switch (m_winnerTeam)
                {
                    // The default case handles TEAM_A and any team value other than TEAM_B.
                    default:

                        if (m_OutList.Contains(m_winnerSlotList[i]))
                        {
                            charBubble.Out();
                            charBubble.SetPosImmediately(m_TeamAFailPos[charBubble.GetOutPosCount()]);
                        }
                        else
                        {
                            charBubble.SetPosImmediately(m_TeamAPos[i]);
                        }
                        break;
                    case TEAM.TEAM_B:

                        if (m_OutList.Contains(m_winnerSlotList[i]))
                        {
                            charBubble.Out();
                            charBubble.SetPosImmediately(m_TeamBFailPos[charBubble.GetOutPosCount()]);
                        }
                        else
                        {
                            charBubble.SetPosImmediately(m_TeamBPos[i]);
                        }
                        break;
                }
            }
        }
    }
}
