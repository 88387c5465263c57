/*
 * Builds and stages the characters for a team-based classic dance mode, one character per user
 * keyed by slot number. Awake subscribes to EventHub score, position and slot events and samples
 * the solo and twin center spots. Init then creates the characters in team order, and SetFoothold
 * lays a colored marker under each team pair. During play, RecvScore turns per-slot judgements
 * into per-team all-WOW flags, SetOwnSlotNumbers and ReturnOwnPosition move up to two characters
 * to the center and back, and PlayAni stages a single team's win animation. OnDestroy removes the
 * created objects and undoes every Awake subscription.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CharManager_SMTBClassic : CharManager_Classic

{
    /// <summary>
    /// Slot numbers of the characters that SetOwnSlotNumbers has moved to the center. A value of -1
    /// means no character is there, and ReturnOwnPosition resets both to -1.
    /// </summary>
    int CenterSlot1 = -1;
    int CenterSlot2 = -1;
    /// <summary>
    /// Positions the center characters had before they were moved, kept so ReturnOwnPosition can
    /// put them back.
    /// </summary>
    Vector3 m_PosSlot1;
    Vector3 m_PosSlot2;
    
    /// <summary>
    /// Center spots read in Awake. m_SoloPos is used when only one of the two requested slots has a
    /// character, and the twin pair is used when both do.
    /// </summary>
    Vector3 m_SoloPos;
    Vector3 m_Twin1;
    Vector3 m_Twin2;

    /// <summary>
    /// Per-slot user info filled by AddChar and read by RecvScore to find each slot's team.
    /// RemoveUser does not remove entries, so a departed user's slot can still be counted for its
    /// team.
    /// </summary>
    Dictionary<int, UserInfo> m_DicInfo = new Dictionary<int, UserInfo>();

    /// <summary>
    /// Holds one foothold per team, plus, under TEAM.NONE, the enlarged frame that SetFoothold adds
    /// for the local player's team.
    /// </summary>
    Dictionary<TEAM, GameObject> m_footHoldList = new Dictionary<TEAM, GameObject>();

    /// <summary>
    /// Found lazily by RemoveUser the first time it is needed.
    /// </summary>
    SMTB_Score m_score;

    protected override void Awake()
	{
		m_NotifyUser = new NetComponent_NotifyUserList();

        m_Mode = SceneManager.GameMode;

        EventHub.Inst.OnRemoveUser += HandleOnRemoveUser;
        EventHub.Inst.OnFeverTime += FeverTime;

        EventHub.Inst.OnRecvPersonalScore_SMTB += RecvScore;
        EventHub.Inst.OnReturnOwnPosition += ReturnOwnPosition;
        EventHub.Inst.OnSetOwnSlotNumbers += SetOwnSlotNumbers;

        // The bubble prefabs are instantiated only to read their child positions and are destroyed
        // right after.
        GameObject bubble1 = Instantiate(Resources.Load("Dummy/M_S_Dummy_TS_Bubble01")) as GameObject;
        m_SoloPos = bubble1.transform.FindChild("M_S_Char01").position;

        GameObject bubble2 = Instantiate(Resources.Load("Dummy/M_S_Dummy_TS_Bubble02")) as GameObject;
        m_Twin1 = bubble2.transform.FindChild("M_S_Char02").position;
        m_Twin2 = bubble2.transform.FindChild("M_S_Char01").position;

        Destroy(bubble1);
        Destroy(bubble2);

        // No footholds exist yet at this point, since SetFoothold fills the dictionary later.
        FootHoldActive(false);
    }

    protected override void OnDestroy()
    {
        Destroy(m_DanceTableObj);
        if (m_DummyTr != null)
        {
            Destroy(m_DummyTr.gameObject);
        }

        // Snapshot the character objects into an array, then destroy each one.
        GameObject[] objs = new GameObject[m_CharDic.Count];
        m_CharDic.Values.CopyTo(objs, 0);

        for (int i = 0; i < objs.Length; ++i)
        {
            Destroy(objs[i]);
        }

        m_NotifyUser.Dispose();

        if (m_footHold != null)
        {
            Destroy(m_footHold);
        }

        foreach (var item in m_footHoldList)
        {
            Destroy(item.Value);
        }

        // Unsubscribing the same handlers that Awake added keeps the hub from calling into this
        // destroyed component.
        EventHub.Inst.OnRemoveUser -= HandleOnRemoveUser;
        EventHub.Inst.OnFeverTime -= FeverTime;

        EventHub.Inst.OnRecvPersonalScore_SMTB -= RecvScore;
        EventHub.Inst.OnReturnOwnPosition -= ReturnOwnPosition;
        EventHub.Inst.OnSetOwnSlotNumbers -= SetOwnSlotNumbers;
    }

    void SetOwnSlotNumbers(int slot1, int slot2)
    {
        // Restoring any characters still at the center first means the positions saved below are
        // their real places and not a previous center spot.
        ReturnOwnPosition();

        // Slots without a character are skipped. Example: if slot1 = 3 is gone and slot2 = 5
        // exists, character 5 moves to m_SoloPos, CenterSlot2 becomes 5 and CenterSlot1 stays -1.
        if (m_CharDic.ContainsKey(slot1) && m_CharDic.ContainsKey(slot2))
        {
            m_PosSlot1 = m_CharDic[slot1].transform.position;
            m_CharDic[slot1].transform.position = m_Twin1;
            CenterSlot1 = slot1;

            m_PosSlot2 = m_CharDic[slot2].transform.position;
            m_CharDic[slot2].transform.position = m_Twin2;
            CenterSlot2 = slot2;
        }
        else if (m_CharDic.ContainsKey(slot1))
        {
            m_PosSlot1 = m_CharDic[slot1].transform.position;
            m_CharDic[slot1].transform.position = m_SoloPos;
            CenterSlot1 = slot1;
        }
        else if (m_CharDic.ContainsKey(slot2))
        {
            m_PosSlot2 = m_CharDic[slot2].transform.position;
            m_CharDic[slot2].transform.position = m_SoloPos;
            CenterSlot2 = slot2;
        }
    }

    public override void Init(PatternManager_Classic _pattern, int[] _fail)
    {
        m_FailNum = _fail;

        // The dance table is built from the song's BPM and the game mode before any characters are
        // added.
        m_DanceTableObj = new GameObject("DanceTable");
        m_DanceTable = m_DanceTableObj.AddComponent<DanceTable>();
        float bpm = _pattern.m_Keynote.BPM;
        m_DanceTable.LoadTable(bpm, m_Mode);

        // Up to four users use the four-position layout, and more users use the six-position one.
        // Each position is then flattened to ground height.
        if (m_User.Length <= 4)
        {
            m_DummyTr = (Instantiate(Resources.Load("Dummy/M_S_CoupleDummy4")) as GameObject).transform;
        }
        else
        {
            m_DummyTr = (Instantiate(Resources.Load("Dummy/M_S_CoupleDummy6")) as GameObject).transform;
        }

        DummyCount = m_User.Length;
        m_CharPos = new Transform[m_DummyTr.childCount];
        for (int i = 0; i < m_CharPos.Length; ++i)
        {
            m_CharPos[i] = m_DummyTr.GetChild(i);
            m_CharPos[i].position = new Vector3(m_CharPos[i].position.x, 0.0f, m_CharPos[i].position.z);
        }

        // OrderBy is a stable sort, so sorting by slot and then by team groups users by team while
        // keeping slot order inside each team. Example: (slot 2, B), (0, A), (1, B), (3, A) gives
        // A0, A3, B1, B2.
        UserInfo[] users = m_User.OrderBy(x => x.m_SlotNum).ToArray();
        users = users.OrderBy(x => x.m_Team).ToArray();

        for (int i = 0; i < m_User.Length; ++i)
        {
            AddChar(users[i], bpm);

            // Even indexes are marked left and odd ones right, so with two members per team each
            // team gets one left and one right member. LoadGenericAnimation and PlayAni read this
            // flag.
            if (i % 2 == 0)
            {
                users[i].m_isLeft = true;
            }
            else
            {
                users[i].m_isLeft = false;
            }

            SetPos(users[i].m_SlotNum, i);
        }
        LoadDance();

        StartCoroutine(CheckLoading());
    }

	/// <summary>
	/// Creates a character object named after the user's nickname and registers it under the slot
	/// number in m_CharInfo, m_CharDic, m_Chars, m_Mission and m_DicInfo. Dictionary.Add throws if
	/// the same slot is added twice.
	/// </summary>
	protected override void AddChar(UserInfo _info, float _bpm)
	{
		GameObject tempObj = new GameObject(_info.NickName);
		CharInfo tempInfo = tempObj.AddComponent<CharInfo>();
        tempInfo.GetComponent<CharRnd>().SetSlotNumber(_info.m_SlotNum);
        tempInfo.m_SlotNum = _info.m_SlotNum;
		m_CharInfo.Add(_info.m_SlotNum, tempInfo);
        CustomFunction.InputCharInfo(tempInfo, _info, true, false);

        CharCtrl_Ingame temp = tempObj.AddComponent<CharCtrl_SMTBClassic>();

        temp.m_Slot = _info.m_SlotNum;
        temp.m_Gender = _info.Gender;
        temp.m_Figure = _info.Figure;
        temp.m_BPM = _bpm;
        m_CharDic.Add(_info.m_SlotNum, tempObj);
        m_Chars.Add(_info.m_SlotNum, temp);
        m_Mission.Add(_info.m_SlotNum, 0);

        m_DicInfo.Add(_info.m_SlotNum, _info);

        // Init runs with the game mode before the user info is applied.
        temp.Init(m_Mode);
        temp.SetUserInfo(_info);
	}

    /// <summary>
    /// Spotlights are set up with the current character dictionary. Each remaining character then
    /// loads its animation with its left or right flag, and users whose character was removed are
    /// skipped.
    /// </summary>
    protected override void LoadGenericAnimation()
    {
        SpotlightManager.Inst.Init(StageLoader.Inst.m_Obj, m_CharDic, false, StageLoader.Inst.CurrentStageInfo.InactiveAnimator);
        for (int i = 0; i < m_User.Length; ++i)
        {
            if (m_Chars.ContainsKey(m_User[i].m_SlotNum))
            {
                m_Chars[m_User[i].m_SlotNum].LoadGenericAnimation(m_Mode, m_User[i].m_isLeft);
            }
        }
    }

    /// <summary>
    /// The arrays are parallel, indexed by entry. Each known slot gets a head judgement, and a WOW
    /// also stores that entry's mission value. For each team, the seen flag records that the team
    /// appears in this message, and the total flag stays true only if every one of its entries is
    /// WOW.
    /// </summary>
    void RecvScore(int[] _slot, uint[] _mission, int[] _score, MISSION_JUDGE[] _judge, int[] _comboCount, bool[] _isJudged)
    {
        bool teamA = false;
        bool teamB = false;
        bool teamC = false;
        bool total_teamA = true;
        bool total_teamB = true;
        bool total_teamC = true;

        for (int i = 0; i < _slot.Length; ++i) 
        {
            if (m_Chars.ContainsKey(_slot[i]))
            {
                if (_judge[i] == MISSION_JUDGE.WOW)
                {
                    m_Mission[_slot[i]] = _mission[i];
                }
                m_Chars[_slot[i]].HeadJudge(_judge[i]);
            }

            if (m_DicInfo.ContainsKey(_slot[i]))
            {
                switch (m_DicInfo[_slot[i]].m_Team)
                {
                    case TEAM.TEAM_A:
                        teamA = true;
                        if (_judge[i] != MISSION_JUDGE.WOW)
                        {
                            total_teamA = false;
                        }
                        break;
                    case TEAM.TEAM_B:
                        teamB = true;
                        if (_judge[i] != MISSION_JUDGE.WOW)
                        {
                            total_teamB = false;
                        }
                        break;
                    case TEAM.TEAM_C:
                        teamC = true;
                        if (_judge[i] != MISSION_JUDGE.WOW)
                        {
                            total_teamC = false;
                        }
                        break;
                }
            }
        }

        // A team with no entry in this message is reported as not all-WOW. Example: A WOW, A COOL,
        // B WOW gives A false, B true and C false.
        if (teamA == false)
        {
            total_teamA = false;
        }

        if (teamB == false)
        {
            total_teamB = false;
        }

        if (teamC == false)
        {
            total_teamC = false;
        }

        EventHub.RecvTeamJudge(total_teamA, total_teamB, total_teamC);
    }

    protected override void RemoveUser(uint _uid)
    {
        bool isDead = true;
        TEAM t = TEAM.NONE;

        // Looks up the user by UID, marks them disconnected and checks whether anyone on the same
        // team is still connected. isDead stays true only if no one is.
        for (int i = 0; i < m_User.Length; ++i)
        {
            if (m_User[i] != null && m_User[i].m_UID == _uid)
            {
                //변경 후 랜카드를 탈주하면 remove user가 두번되서 고치는 임시방편
                m_User[i].m_isConnected = false;
                int slot = m_User[i].m_SlotNum;
                t = m_User[i].m_Team;

                for (int j = 0; j < m_User.Length; ++j)
                {
                    if (m_User[j].m_isConnected && m_User[j].m_Team == t)
                    {
                        isDead = false;
                    }
                }

                // The character is destroyed and dropped from m_CharDic, m_Chars and m_CharInfo,
                // and its slot is recorded and announced through the hub. m_Mission and m_DicInfo
                // keep the slot.
                if (m_CharDic.ContainsKey(slot))
                {
                    m_DisconnetUser.Add(slot);
                    EventHub.DisconnectUser(slot);
                    GameObject.Destroy(m_CharDic[slot]);
                    m_CharDic.Remove(slot);
                    m_Chars.Remove(slot);
                    m_CharInfo.Remove(slot);
                }

                if (m_score == null)
                {
                    m_score = FindObjectOfType<SMTB_Score>();
                }

                // Once the score component is found, spotlights are retargeted to the current
                // winner slots.
                if (m_score)
                {
                    SpotlightManager.Inst.SetSpotlightUserSlot(m_score.GetWinnerSlot());
                }
            }
        }

        // When no connected member is left on the team, its foothold is destroyed and removed.
        if (isDead && m_footHoldList.ContainsKey(t))
        {
            Destroy(m_footHoldList[t]);
            m_footHoldList.Remove(t);
        }

        // When only one character is left, a local player who is not an observer is offered the
        // exit button on the shortcut UI.
        if (m_CharDic.Count == 1 && PlayerInfo.Inst.IsObserver == false)
        {
            GameObject shortcut = UIManager.Inst.UIObj(UITYPE.INGAME_SHORTCUT);

            if (shortcut)
            {
                shortcut.GetComponent<Ingame_Shortcut>().SetActive_Exit(true);
            }
        }
    }

    void UpdateTopSlot()
    {

    }

    /// <summary>
    /// Subscribed to the hub's fever event in Awake; it takes no action.
    /// </summary>
    void FeverTime(bool _isFever)
    {

    }

    /// <summary>
    /// Collects the distinct teams, sorted by enum order, and the local player's team. An observer
    /// without a matching UID keeps TEAM.NONE and gets no frame. This replaces m_CharPos with the
    /// layout's M_S_Char0N children in order. Because entries are added with Dictionary.Add, it is
    /// meant to run once, and with fewer than two teams it places nothing.
    /// </summary>
    public void SetFoothold()
    {
        List<TEAM> teamInfo = new List<TEAM>();
        TEAM my_team = TEAM.NONE;

        for (int i = 0; i < m_User.Length; ++i)
        {
            if (m_User[i].m_UID == PlayerInfo.Inst.m_UID)
            {
                my_team = m_User[i].m_Team;
            }

            if (!teamInfo.Contains(m_User[i].m_Team))
            {
                teamInfo.Add(m_User[i].m_Team);
            }
        }
        teamInfo = teamInfo.OrderBy(x => x).ToList();

        // Three teams use the six-position layout. Each odd index closes a pair, and the foothold
        // sits at the pair's midpoint at height 0.1; for example, positions (0,0,2) and (2,0,4)
        // give (1,0.1,3). Index 1 takes team A in red, 3 takes team B in blue and 5 takes team C
        // in green.
        if (teamInfo.Count == 3)
        {
            GameObject temp = Object.Instantiate(Resources.Load<GameObject>("Dummy/M_S_CoupleDummy6"));
            Transform dummy = temp.transform;

            m_CharPos = new Transform[6];
            for (int i = 0; i < 6; ++i)
            {
                m_CharPos[i] = dummy.Find("M_S_Char0" + (i + 1));

                if (i % 2 != 0)
                {
                    Vector3 t = m_CharPos[i].position;
                    Vector3 pos = new Vector3((t.x + m_CharPos[i - 1].position.x) / 2.0f, 0.1f, (m_CharPos[i].position.z + m_CharPos[i - 1].position.z) / 2.0f);

                    GameObject foothold = null;
                    switch (i)
                    {
                        case 1:
                            foothold = Object.Instantiate(Resources.Load<GameObject>("Prefab/foothold_red"));
                            m_footHoldList.Add(TEAM.TEAM_A, foothold);
                            break;
                        case 3:
                            foothold = Object.Instantiate(Resources.Load<GameObject>("Prefab/foothold_blue"));
                            m_footHoldList.Add(TEAM.TEAM_B, foothold);
                            break;
                        case 5:
                            foothold = Object.Instantiate(Resources.Load<GameObject>("Prefab/foothold_green"));
                            m_footHoldList.Add(TEAM.TEAM_C, foothold);
                            break;
                    }
                    foothold.transform.position = pos;

                    // (i - 1) / 2 maps indexes 1, 3 and 5 to pairs 0, 1 and 2, the same order as
                    // the sorted team list, so the 3x frame marks the local player's team pair.
                    if (my_team == teamInfo[(i - 1) / 2])
                    {
                        GameObject frame = Object.Instantiate(Resources.Load<GameObject>("Prefab/foothold_1st"));
                        frame.transform.position = pos;
                        frame.transform.localScale = new Vector3(3, 3, 3);
                        m_footHoldList.Add(TEAM.NONE, frame);
                    }
                }
            }
        }
        else if (teamInfo.Count == 2)
        {
            // Two teams use the four-position layout. Because the list is sorted, the first pair
            // is A or B and the second is B or C; for example, [A, C] gives red then green.
            GameObject temp = Object.Instantiate(Resources.Load<GameObject>("Dummy/M_S_CoupleDummy4"));
            Transform dummy = temp.transform;

            m_CharPos = new Transform[4];
            for (int i = 0; i < 4; ++i)
            {
                m_CharPos[i] = dummy.Find("M_S_Char0" + (i + 1));

                if (i % 2 != 0)
                {
                    Vector3 t = m_CharPos[i].position;
                    Vector3 pos = new Vector3((t.x + m_CharPos[i - 1].position.x) / 2.0f, 0.1f, (m_CharPos[i].position.z + m_CharPos[i - 1].position.z) / 2.0f);

                    GameObject foothold = null;
                    switch (i)
                    {
                        case 1:
                            if (teamInfo[0] == TEAM.TEAM_A)
                            {
                                foothold = Object.Instantiate(Resources.Load<GameObject>("Prefab/foothold_red"));
                                m_footHoldList.Add(TEAM.TEAM_A, foothold);
                            }
                            else if (teamInfo[0] == TEAM.TEAM_B)
                            {
                                foothold = Object.Instantiate(Resources.Load<GameObject>("Prefab/foothold_blue"));
                                m_footHoldList.Add(TEAM.TEAM_B, foothold);
                            }
                            break;
                        case 3:
                            if (teamInfo[1] == TEAM.TEAM_B)
                            {
                                foothold = Object.Instantiate(Resources.Load<GameObject>("Prefab/foothold_blue"));
                                m_footHoldList.Add(TEAM.TEAM_B, foothold);
                            }
                            else if (teamInfo[1] == TEAM.TEAM_C)
                            {
                                foothold = Object.Instantiate(Resources.Load<GameObject>("Prefab/foothold_green"));
                                m_footHoldList.Add(TEAM.TEAM_C, foothold);
                            }
                            break;
                    }
                    foothold.transform.position = pos;

                    // Pair 0 or 1 is matched against the sorted team list in the same way as the
                    // three-team case.
                    if (my_team == teamInfo[(i - 1) / 2])
                    {
                        GameObject frame = Object.Instantiate(Resources.Load<GameObject>("Prefab/foothold_1st"));
                        frame.transform.position = pos;
                        frame.transform.localScale = new Vector3(3, 3, 3);
                        m_footHoldList.Add(TEAM.NONE, frame);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Toggles every entry, including the local team's frame.
    /// </summary>
    public override void FootHoldActive(bool isActive)
    {
        foreach (var item in m_footHoldList)
        {
            item.Value.SetActive(isActive);
        }
    }

    /// <summary>
    /// Moves each center character back to its saved position if it still exists, then clears both
    /// slots, so a second call does nothing.
    /// </summary>
    void ReturnOwnPosition()
    {
        if (CenterSlot1 != -1 && m_CharDic.ContainsKey(CenterSlot1))
        {
            m_CharDic[CenterSlot1].transform.position = m_PosSlot1;
        }

        if (CenterSlot2 != -1 && m_CharDic.ContainsKey(CenterSlot2))
        {
            m_CharDic[CenterSlot2].transform.position = m_PosSlot2;
        }

        CenterSlot1 = -1;
        CenterSlot2 = -1;
    }

    public override void PlayAni(string name, bool isTrigger, TEAM team)
    {
        // Hides the footholds and stages only the given team. The kid layout is used when every
        // member of the team has a kid figure, which also holds when the team has no users.
        FootHoldActive(false);

        bool isAllKid = true;
        for (int i = 0; i < m_User.Length; ++i)
        {
            if (m_User[i].m_Team == team)
            {
                if (!CustomFunction.IsKid(m_User[i].Figure))
                {
                    isAllKid = false;
                }
            }
        }

        if (isAllKid)
        {
            m_DummyTr = Object.Instantiate(Resources.Load<GameObject>("Dummy/M_S_Dummy_Couple_Kid")).transform;
        }
        else
        {
            m_DummyTr = Object.Instantiate(Resources.Load<GameObject>("Dummy/M_S_Dummy_Couple")).transform;
        }

        // Team members snap to the left or right anchor by m_isLeft and play the animation, and
        // all other characters are hidden. The cast holds because AddChar always adds
        // CharCtrl_SMTBClassic.
        for (int i = 0; i < m_User.Length; ++i)
        {
            if (m_Chars.ContainsKey(m_User[i].m_SlotNum))
            {
                if (m_User[i].m_Team == team)
                {
                    if (m_User[i].m_isLeft)
                    {
                        ((CharCtrl_SMTBClassic)m_Chars[m_User[i].m_SlotNum]).SetPosImmediately(m_DummyTr.Find("M_S_LeftPosition"), false);
                    }
                    else
                    {
                        ((CharCtrl_SMTBClassic)m_Chars[m_User[i].m_SlotNum]).SetPosImmediately(m_DummyTr.Find("M_S_RightPosition"), false);
                    }
                    m_Chars[m_User[i].m_SlotNum].PlayAni(name, isTrigger, false);
                }
                else
                {
                    m_CharDic[m_User[i].m_SlotNum].SetActive(false);
                }
            }
        }
    }
}
