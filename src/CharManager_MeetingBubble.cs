/*
 * Runs the characters for the meeting variant of the bubble game. Init randomizes the dance and
 * fail orders, loads the dance table and dummy positions, creates one character per user keyed by
 * slot number, and assigns dance clips to all of them. Handlers subscribed to EventHub in Awake
 * and removed in OnDestroy place the characters once meeting init completes, route local and
 * partner judgments to the matching character, and switch character layers for visibility.
 * SetCurrentMission starts a dance loop that reschedules itself from the animation lengths, and
 * MoveNext rotates the characters in the three male positions using an arcing move coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharManager_MeetingBubble : CharManager_Bubble
{
    /// <summary>
    /// Set from the local player's meeting type, and left unchanged if that type is none of the six
    /// listed.
    /// </summary>
    bool m_IsMale;
    /// <summary>
    /// Index into m_FailNum; it is wrapped to 0 before use and advanced only on the local player's
    /// slot.
    /// </summary>
    int m_FailIndex;

    /// <summary>
    /// Flipped at the start of each Dance call, so successive dances alternate between the two
    /// success arrays, starting with array 1.
    /// </summary>
    bool m_IsSuccessDance1 = false;

    /// <summary>
    /// Delay before the next Dance call, set to 95% of the combined dance and success clip lengths.
    /// </summary>
    float m_nextAniTime = 0f;

    /// <summary>
    /// Handle to the pending CheckReadyState wait, so that a new Dance call can stop it before
    /// scheduling another.
    /// </summary>
    Coroutine m_coroutine = null;

    public CharManager_MeetingBubble()
    {

    }

    protected override void Awake()
    {
        base.Awake();

        EventHub.Inst.OnRecvMeetingInitComplete += RecvMeetingInitComplete;
        EventHub.Inst.OnRecvPartnerScore += RecvPartnerScore;
        EventHub.Inst.OnMeetingMode_CharacterDraw += DrawCharacter;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        EventHub.Inst.OnRecvMeetingInitComplete -= RecvMeetingInitComplete;
        EventHub.Inst.OnRecvPartnerScore -= RecvPartnerScore;
        EventHub.Inst.OnMeetingMode_CharacterDraw -= DrawCharacter;
    }

    void RecvMeetingInitComplete()
    {
        // Each user's slot number is used as the bcx key, matching how AddChar stores controllers.
        for (int i = 0; i < m_User.Length; i++)
        {
            if (bcx.ContainsKey(m_User[i].m_SlotNum) == true)
            {
                // Passes the type's int value to SetPos and records the type as NowPos, which
                // MoveNext later reads to pick the next spot.
                SetPos(m_User[i].m_SlotNum, (int)MeetingMode_UI.Inst.GetType(m_User[i].m_SlotNum));
                (bcx[m_User[i].m_SlotNum] as CharCtrl_Meeting).NowPos = MeetingMode_UI.Inst.GetType(m_User[i].m_SlotNum);
            }
        }

        // The local player is looked up by UID, while the users above are looked up by slot
        // number.
        switch (MeetingMode_UI.Inst.GetType(PlayerInfo.Inst.m_UID))
        {
            case MeetingGenderType.Male1:
            case MeetingGenderType.Male2:
            case MeetingGenderType.Male3:
                m_IsMale = true;
                break;
            case MeetingGenderType.Female1:
            case MeetingGenderType.Female2:
            case MeetingGenderType.Female3:
                m_IsMale = false;
                break;
        }
    }

    protected override void ShowHeadJudge(uint _mission, uint _score, int _slot, MISSION_JUDGE _judge, int _feverCount, uint _combo)
    {
        // Wrapping before indexing keeps m_FailNum[m_FailIndex] in range; with two entries the
        // index runs 0, 1, 0, 1.
        if (m_FailNum.Length <= m_FailIndex)
            m_FailIndex = 0;

        if (bcx.ContainsKey(_slot))
        {
            if (_mission == BubbleManager.Inst.GetCurrentMission())
            {
                // During either propose turn the character plays Propose, with true marking the
                // local path (the partner handler passes false). Otherwise only a PERFECT on the
                // current mission plays a Result and records the mission.
                if ((int)MeetingMode_UI.Inst.m_NowTurn == (int)MeetingTurn.Propose_Male || MeetingMode_UI.Inst.m_NowTurn == MeetingTurn.Propose_Female)
                {
                    (bcx[_slot] as CharCtrl_Meeting).Propose(true, _judge);
                }
                else if (_judge == MISSION_JUDGE.PERFECT)
                {
                    bcx[_slot].Result(false, m_FailNum[m_FailIndex]);

                    if (m_Mission.ContainsKey(_slot))
                    {
                        m_Mission[_slot] = _mission;
                    }
                    else
                    {
                        Debug.LogError("CharManager_MeetingBubble.ShowHeadJudge() m_Mission not contains key : " + _slot);
                    }
                }
            }

            // The head judgment shows for any mission, not only the current one, as long as the
            // slot has a character.
            bcx[_slot].HeadJudge(_judge);
        }

        // The index advances for the local player's slot even when no character exists for that
        // slot.
        if (_slot == PlayerInfo.Inst.SlotNumber)
            m_FailIndex++;
    }

    /// <summary>
    /// Follows the same flow as ShowHeadJudge for scores received for the partner, except that
    /// Propose gets false.
    /// </summary>
    void RecvPartnerScore(uint targetUID, uint _mission, uint _score, int _slot, MISSION_JUDGE _judge)
    {
        if (m_FailNum.Length <= m_FailIndex)
            m_FailIndex = 0;

        if (bcx.ContainsKey(_slot))
        {
            if (_mission == BubbleManager.Inst.GetCurrentMission())
            {
                if ((int)MeetingMode_UI.Inst.m_NowTurn == (int)MeetingTurn.Propose_Male || MeetingMode_UI.Inst.m_NowTurn == MeetingTurn.Propose_Female)
                {
                    (bcx[_slot] as CharCtrl_Meeting).Propose(false, _judge);
                }
                else if (_judge == MISSION_JUDGE.PERFECT)
                {
                    bcx[_slot].Result(false, m_FailNum[m_FailIndex]);

                    if (m_Mission.ContainsKey(_slot))
                    {
                        m_Mission[_slot] = _mission;
                    }
                    else
                    {
                        Debug.LogError("CharManager_MeetingBubble.RecvPartnerScore() m_Mission not contains key : " + _slot);
                    }
                }
            }

            bcx[_slot].HeadJudge(_judge);
        }

        if (_slot == PlayerInfo.Inst.SlotNumber)
            m_FailIndex++;
    }

    public override void Init(GAMEMODE gameMode)
    {
        m_gameMode = gameMode;

        float bpm = KeyNoteInfo.Inst.GetBPM();

        // Both counters start at -1 so that the first increment in Dance selects index 0.
        m_SuccessDance1Count = -1;
        m_SuccessDance2Count = -1;

        m_SuccessDance1Array = new int[10];
        m_SuccessDance2Array = new int[10];
        m_FailNum = new int[2];

        List<int> DanceList = new List<int>();

        List<int> SuccessDance2List = new List<int>();

        List<int> FailNumList = new List<int>();

        // Rejection sampling fills each array with a shuffled permutation: array 1 holds 1 to 10
        // and array 2 holds 11 to 20, each value once.
        for (int i = 0; i < 10; i++)
        {
            do
            {
                m_SuccessDance1Array[i] = UnityEngine.Random.Range(1, 11);
            }
            while (DanceList.Contains(m_SuccessDance1Array[i]) == true);
            DanceList.Add(m_SuccessDance1Array[i]);

            do
            {
                m_SuccessDance2Array[i] = UnityEngine.Random.Range(11, 21);
            }
            while (SuccessDance2List.Contains(m_SuccessDance2Array[i]) == true);
            SuccessDance2List.Add(m_SuccessDance2Array[i]);
        }

        // m_FailNum ends up as either {1, 2} or {2, 1}.
        for (int i = 0; i < 2; i++)
        {
            do
            {
                m_FailNum[i] = UnityEngine.Random.Range(1, 3);
            }
            while (FailNumList.Contains(m_FailNum[i]) == true);
            FailNumList.Add(m_FailNum[i]);
        }

        m_DanceTableObj = new GameObject("DanceTable");
        m_DanceTable = m_DanceTableObj.AddComponent<DanceTable>();

        m_DanceTable.LoadTable(bpm, m_gameMode);

        // Outside 1 to 6 users only an error is logged, and m_DummyTr is not loaded here before it
        // is read below.
        if (m_User.Length < 1 || m_User.Length > 6)
        {
            Debug.LogError("CharManager_MeetingBubble.Init(), m_User.Length : " + m_User.Length);
        }
        else
        {
            m_DummyTr = (Instantiate(Resources.Load("Dummy/M_S_Dummy_Meeting")) as GameObject).transform;
            DummyCount = m_User.Length;
        }

        m_CharPos = new Transform[m_DummyTr.childCount];

        for (int i = 0; i < m_CharPos.Length; i++)
        {
            m_CharPos[i] = m_DummyTr.GetChild(i);
            // Keeps each spot's x and z but moves it to y = 0.
            m_CharPos[i].position = new Vector3(m_CharPos[i].position.x, 0, m_CharPos[i].position.z);
        }

        for (int i = 0; i < m_User.Length; i++)
        {
            AddChar(m_User[i], bpm);
        }

        // Must run after the AddChar loop, because dances are assigned only to slots already in
        // bcx.
        LoadDance();

        StartCoroutine(CheckLoading());
    }

    /// <summary>
    /// Registers the new character in m_CharInfo, m_CharDic, bcx and m_Mission, using the user's
    /// slot number as the key in each.
    /// </summary>
    protected override void AddChar(UserInfo _info, float _bpm)
    {
        GameObject Char = new GameObject(_info.NickName);

        CharInfo C_Info = Char.AddComponent<CharInfo>();
        Char.GetComponent<CharRnd>().SetSlotNumber(_info.m_SlotNum);
        C_Info.m_SlotNum = _info.m_SlotNum;

        m_CharInfo.Add(_info.m_SlotNum, C_Info);

        CustomFunction.InputCharInfo(C_Info, _info, true, false);

        CharCtrl_Meeting Char_Ctrl = Char.AddComponent<CharCtrl_Meeting>();
        Char_Ctrl.m_Slot = _info.m_SlotNum;
        Char_Ctrl.m_Gender = _info.Gender;
        Char_Ctrl.m_Figure = _info.Figure;
        Char_Ctrl.m_BPM = _bpm;

        Char_Ctrl.SetUserInfo(_info);

        m_CharDic.Add(_info.m_SlotNum, Char);

        bcx.Add(_info.m_SlotNum, Char_Ctrl);

        m_Mission.Add(_info.m_SlotNum, 0);

        Char_Ctrl.Init("BubbleDance_Meeting", m_gameMode);
        Char_Ctrl.SetGameMode(true);
    }

    protected override void LoadDance()
    {
        int Max = 0;
        List<int> RandomNumList = new List<int>();

        Max = m_DanceTable.DanceCount(DANCETYPE.DANCE1);

        // Each dance number gets a table index not yet used in the current cycle. Once all Max
        // indices have been used, the list clears and indices may repeat; with Max 4, the first
        // four picks are distinct and the fifth starts a new cycle.
        for (int i = 0; i < 10; i++)
        {
            int Rand = 0;

            do
            {
                Rand = UnityEngine.Random.Range(0, Max);
            }
            while (RandomNumList.Contains(Rand) == true);
            RandomNumList.Add(Rand);

            if (RandomNumList.Count == Max)
                RandomNumList.Clear();

            // Every character receives the same index for the same dance number, so all of them
            // play the same clip.
            for (int j = 0; j < m_User.Length; j++)
            {
                if (bcx.ContainsKey(m_User[j].m_SlotNum))
                {
                    // Numbers 1 to 10 here and 11 to 20 in the second pass match the values in the
                    // two success arrays, so Dance(rdm) finds a matching "Dance" and "Success"
                    // clip.
                    bcx[m_User[j].m_SlotNum].SetDance(DANCETYPE.DANCE1, "Dance" + (i + 1), Rand, i + 1);
                    bcx[m_User[j].m_SlotNum].SetDance(DANCETYPE.SUCCESS1, "Success" + (i + 1), Rand, i + 1);
                }
            }
        }

        // RandomNumList is cleared after the DANCE1 pass, so indices used there are not excluded
        // here.
        Max = m_DanceTable.DanceCount(DANCETYPE.DANCE2);
        RandomNumList.Clear();
        for (int i = 0; i < 10; i++)
        {
            int Rand = 0;

            do
            {
                Rand = UnityEngine.Random.Range(0, Max);
            }
            while (RandomNumList.Contains(Rand) == true);
            RandomNumList.Add(Rand);

            if (RandomNumList.Count == Max)
                RandomNumList.Clear();

            for (int j = 0; j < m_User.Length; j++)
            {
                if (bcx.ContainsKey(m_User[j].m_SlotNum))
                {
                    bcx[m_User[j].m_SlotNum].SetDance(DANCETYPE.DANCE2, "Dance" + (i + 11), Rand, i + 11);
                    bcx[m_User[j].m_SlotNum].SetDance(DANCETYPE.SUCCESS2, "Success" + (i + 11), Rand, i + 11);
                }
            }
        }
    }

    public override void SetCurrentMission(uint missionNumber, bool isFeverMission)
    {
        m_currentMission = missionNumber;
        m_nowDanceMission = isFeverMission;
        Dance();
    }

    public override void Dance()
    {
        // Cancelling the pending wait keeps repeated SetCurrentMission calls from stacking dance
        // loops.
        if (m_coroutine != null)
            StopCoroutine(m_coroutine);

        m_IsSuccessDance1 = !m_IsSuccessDance1;

        int rdm = 0;
        if (m_IsSuccessDance1)
        {
            m_SuccessDance1Count++;
            // After index 9 the counter wraps to 0, so the same permutation repeats.
            if (m_SuccessDance1Count >= m_SuccessDance1Array.Length)
                m_SuccessDance1Count = 0;

            rdm = m_SuccessDance1Array[m_SuccessDance1Count];
        }
        else
        {
            m_SuccessDance2Count++;
            if (m_SuccessDance2Count >= m_SuccessDance2Array.Length)
                m_SuccessDance2Count = 0;

            rdm = m_SuccessDance2Array[m_SuccessDance2Count];
        }

        var iter = bcx.GetEnumerator();
        float max = 0f;
        bool found = false;
        while (iter.MoveNext())
        {
            CharCtrl_Ingame ctrl = iter.Current.Value;
            // Timing comes from the first controller that reports animation lengths. If none
            // reports, max stays 0 and m_nextAniTime is 0.
            if (ctrl.ExistAniLength() == true && found == false)
            {
                max = ctrl.GetAniLength("Dance" + rdm.ToString());
                max += ctrl.GetAniLength("Success" + rdm.ToString());
                found = true;
            }
            ctrl.Dance(rdm);
        }

        // A 4 s dance plus a 2 s success gives 6 s, so the next Dance is scheduled at 5.7 s, just
        // before the clips end.
        m_nextAniTime = max * 0.95f;

        m_coroutine = StartCoroutine(CheckReadyState());
    }

    IEnumerator CheckReadyState()
    {
        yield return Yielders.GetSecond(m_nextAniTime);
        Dance();
    }

    public void MoveNext()
    {
        for (int n = 0; n < m_User.Length; n++)
        {
            int i = m_User[n].m_SlotNum;
            if (bcx.ContainsKey(i))
            {
                MeetingGenderType _Male = (bcx[i] as CharCtrl_Meeting).NowPos;

                if (_Male == MeetingGenderType.Male1)
                {
                    // The cycle is Male1 to Male2 to Male3 and back to Male1, using m_CharPos 1, 2
                    // and 0; characters with any other NowPos stay where they are.
                    MovePos(bcx[i].transform, m_CharPos[1].position);
                    (bcx[i] as CharCtrl_Meeting).NowPos = MeetingGenderType.Male2;
                }
                else if (_Male == MeetingGenderType.Male2)
                {
                    MovePos(bcx[i].transform, m_CharPos[2].position);
                    (bcx[i] as CharCtrl_Meeting).NowPos = MeetingGenderType.Male3;
                }
                else if (_Male == MeetingGenderType.Male3)
                {
                    MovePos(bcx[i].transform, m_CharPos[0].position);
                    (bcx[i] as CharCtrl_Meeting).NowPos = MeetingGenderType.Male1;
                }
            }
        }
    }

    void MovePos(Transform _target, Vector3 _pos)
    {
        StartCoroutine(ChangePos(_target, _pos));
    }

    IEnumerator ChangePos(Transform _target, Vector3 _pos)
    {
        if (_target == null)
        {
            yield break;
        }

        float temp = 0;
        float speed = 4f;

        Vector3 LowPos = new Vector3(_pos.x, _target.position.y, _pos.z);

        Vector3 diff1 = _target.position - _pos;
        // Each step moves 4% of the horizontal offset between start and target; with temp rising
        // by 0.04, the loop runs about 25 steps of 0.01 s.
        Vector3 temp1 = new Vector3(diff1.x, 0, diff1.z) * 0.01f * speed;
        // A sideways x offset of 0.04 per step is added in the first half and removed in the
        // second, so the path bows out along world x and returns.
        Vector3 MinPos = new Vector3(0.5f, 0, 0) * 0.02f * speed;

        while (temp <= 1)
        {
            _target.position -= temp1;

            if (temp <= 0.5f)
            {
                _target.position += MinPos;
            }
            else
            {
                _target.position -= MinPos;
            }

            temp += 0.01f * speed;

            yield return Yielders.GetSecond(0.01f);
        }

        // Snaps to the exact target x and z at the starting height, removing drift from the
        // stepped movement.
        _target.position = LowPos;
    }

    /// <summary>
    /// Scratch field reused for each character's UID while iterating.
    /// </summary>
    uint m_TempUID = 0;
    public void DrawCharacter(bool _isAll)
    {
        // With _isAll every character goes on the Default layer. Otherwise only the local player
        // and the current partner stay on Default, and all the others move to HIDEMASK.
        if (_isAll == true)
        {
            var iter = m_CharInfo.GetEnumerator();
            while (iter.MoveNext())
            {
                var i = iter.Current;
                {
                    CustomFunction.ChangeLayer(i.Value.gameObject, "Default");
                }
            }
        }
        else
        {
            var iter = m_CharInfo.GetEnumerator();
            while (iter.MoveNext())
            {
                m_TempUID = iter.Current.Value.m_UID;

                if (m_TempUID == PlayerInfo.Inst.m_UID || m_TempUID == MeetingMode_UI.Inst.GetUID(MeetingMode_UI.Inst.m_NowPartnerType))
                {
                    var i = iter.Current;
                    {
                        CustomFunction.ChangeLayer(i.Value.gameObject, "Default");
                    }
                }
                else
                {
                    CustomFunction.ChangeLayer(iter.Current.Value.gameObject, "HIDEMASK");
                }
            }
        }
    }
}
