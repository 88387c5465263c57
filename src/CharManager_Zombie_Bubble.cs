/*
 * Builds and runs the characters for a zombie bubble round: up to six players on a zombie dummy
 * layout, plus one NPC zombie in slot 99 at the seventh spawn point. Infection events from
 * EventHub and player disconnects both add a slot to a shared zombie list. When that list reaches
 * the player count taken in SetInfo, the round is failed through BubbleManager_Zombie. Init
 * creates the players, loads the dance and the NPC, then CheckLoading steps through three loading
 * phases. Result rearranges the characters for the success or failure ending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharManager_Zombie_Bubble : CharManager_Bubble
{
    /// <summary>
    /// Seven positions: at most six players plus the NPC zombie. This also sizes the three loading
    /// flag arrays.
    /// </summary>
    private const int HEADCOUNT = 7;
    /// <summary>
    /// The number of players from SetInfo, used as the infection threshold. It stays 0 until
    /// SetInfo runs, and in that case the first slot added already meets the threshold.
    /// </summary>
    private int m_userCount = 0;
    
    /// <summary>
    /// Slots counted as zombies, each at most once. Disconnected players are added too, so a player
    /// leaving counts toward the failure condition.
    /// </summary>
    private List<int> m_zombieUserList = new List<int>();
    
    /// <summary>
    /// Per-position flags that CheckLoading clears as each phase finishes; the index follows load
    /// order, not slot number.
    /// </summary>
    public bool[] CharLoading = new bool[HEADCOUNT];

    public bool[] HumanoidAnimationLoading = new bool[HEADCOUNT];

    public bool[] GenericAnimationLoading = new bool[HEADCOUNT];

    #region Unity Function
    protected override void Awake()
    {
        base.Awake();

        EventHub.Inst.OnZombie += OnZombie;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        EventHub.Inst.OnZombie -= OnZombie;

        // Clears the shared player flag on teardown, as Init also does when it starts.
        PlayerInfo.Inst.IsZombie = false;
    }
    #endregion

    #region Event
    protected override void RemoveUser(uint _uid)
    {
        // Removes every record for the leaving user's slot from the character tables, then counts
        // that slot toward the zombie total. Example: with 4 players and 3 already zombies, a
        // fourth leaving brings the list to 4, which meets m_userCount and fails the round.
        for (int i = 0; i < m_User.Length; i++)
        {
            if (m_User[i].m_UID == _uid)
            {
                int _slot = m_User[i].m_SlotNum;
                m_DisconnetUser.Add(_slot);
                EventHub.DisconnectUser(_slot);
                Destroy(m_CharDic[_slot]);
                m_CharDic.Remove(_slot);
                bcx.Remove(_slot);
                m_CharInfo.Remove(_slot);
                
                if (m_zombieUserList.Contains(_slot) == false)
                {
                    m_zombieUserList.Add(_slot);

                    if (m_zombieUserList.Count >= m_userCount)
                    {
                        ZombieIngameUI.Inst.IsAlive = false;
                        (BubbleManager.Inst as BubbleManager_Zombie).FailZombieMode();
                    }
                }
            }
        }
    }

    private void OnZombie(int _slot, bool _isZombie)
    {
        // Only infections are handled; a false event changes nothing.
        if (!_isZombie)
            return;

        if (m_zombieUserList.Contains(_slot) == false)
        {
            m_zombieUserList.Add(_slot);

            // A slot whose character has already been removed is still counted, but it has no
            // controller to change.
            if (bcx.ContainsKey(_slot))
                (bcx[_slot] as CharCtrl_Zombie).ChangeZombie();

            // The infection overlay is shown only when the infected slot is the local player.
            if (PlayerInfo.Inst.SlotNumber == _slot)
            {
                ZombieIngameUI.Inst.OnInfection();
            }

            if (m_zombieUserList.Count >= m_userCount)
            {
                ZombieIngameUI.Inst.IsAlive = false;
                (BubbleManager.Inst as BubbleManager_Zombie).FailZombieMode();
            }
        }
    }
    #endregion

    public override void Init(GAMEMODE gameMode)
    {
        PlayerInfo.Inst.IsZombie = false;
        
        m_gameMode = gameMode;
        Init();

        // Accepts 1 to 6 players, and the zombie dummy layout is loaded only in that range.
        if (m_User.Length < 1 || m_User.Length > 6)
        {
            Debug.LogError("CharManager_Zombie_Bubble.Init(), m_User.Length : " + m_User.Length);
        }
        else
        {
            m_DummyTr = (GameObject.Instantiate(Resources.Load("Dummy/M_S_Dummy_Zombie")) as GameObject).transform;
            DummyCount = m_User.Length;
        }

        m_CharPos = new Transform[m_DummyTr.childCount];
        
        for (int i = 0; i < m_CharPos.Length; i++)
        {
            m_CharPos[i] = m_DummyTr.GetChild(i);
            // Flattens each spawn point to ground height, y = 0.
            m_CharPos[i].position = new Vector3(m_CharPos[i].position.x, 0f, m_CharPos[i].position.z);
        }
        m_BPM = KeyNoteInfo.Inst.GetBPM();

        for (int i = 0; i < m_User.Length; i++)
        {
            AddChar(m_User[i], m_BPM);
            // Player i takes spawn point i, so positions follow user order rather than slot
            // number.
            SetPos(m_User[i].m_SlotNum, i);
        }

        // Created only when more than one player is present. The foothold is placed at the top
        // user's position at the prefab's own height and scaled to 1.5.
        if (m_User.Length != 1)
        {
            GameObject obj = Resources.Load("Prefab/foothold_1st") as GameObject;

            Vector3 _pos = GetTopUserPos();
            _pos.y = obj.transform.position.y;

            m_footHold = GameObject.Instantiate(obj);
            m_footHoldTrans = m_footHold.transform;
            m_footHoldTrans.position = _pos;
            m_footHoldTrans.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        }

        LoadDance();
        LoadZombieNPC();
        // CheckLoading starts after both the players and the NPC are registered, so its counts
        // include the NPC.
        StartCoroutine(CheckLoading());
    }

    protected override void AddChar(UserInfo _info, float _bpm)
    {
        GameObject obj = new GameObject(_info.NickName);
        CharInfo charInfo = obj.AddComponent<CharInfo>();
        // Expects a CharRnd component to be present on the object once CharInfo has been added.
        CharRnd rnd = charInfo.GetComponent<CharRnd>();

        rnd.SetSlotNumber(_info.m_SlotNum);
        // Every player gets the zombie costume for their figure in place of their own outfit.
        rnd.SetTransformObj(GetZombie(_info.Figure));

        charInfo.m_SlotNum = _info.m_SlotNum;

        // All four tables are keyed by slot number, so a repeated slot makes Dictionary.Add throw.
        m_CharInfo.Add(_info.m_SlotNum, charInfo);
        CustomFunction.InputCharInfo(charInfo, _info, true, false);

        CharCtrl_Zombie ctrl = obj.AddComponent<CharCtrl_Zombie>();

        ctrl.m_Slot = _info.m_SlotNum;
        ctrl.m_Gender = _info.Gender;
        ctrl.m_Figure = _info.Figure;
        ctrl.m_BPM = _bpm;
        m_CharDic.Add(_info.m_SlotNum, obj);
        bcx.Add(_info.m_SlotNum, ctrl);
        m_Mission.Add(_info.m_SlotNum, 0);

        ctrl.SetUserInfo(_info);
        ctrl.SetCharInfo(charInfo);
        ctrl.Init("BubbleDance", m_gameMode);
        ctrl.SetGameMode(true);
    }

    // 좀비 분장
    public ABInfo GetZombie(FIGURE _figure)
    {
        ABInfo info = new ABInfo();

        // F2, F3 and F4 map to the female zombie set, and M1, M3 and M4 map to the male set; any
        // other figure returns an empty ABInfo.
        switch (_figure)
        {
            case FIGURE.F2:
            case FIGURE.F3:
            case FIGURE.F4:
                {
                    SetInfo setInfo = ItemManager.Item.GetSetItem(GameDefine.ZombieBoardID_Female);
                    info = setInfo.ABInfo;
                }
                break;

            case FIGURE.M1:
            case FIGURE.M3:
            case FIGURE.M4:
                {
                    SetInfo setInfo = ItemManager.Item.GetSetItem(GameDefine.ZombieBoardID_Male);
                    info = setInfo.ABInfo;
                }
                break;
        }

        return info;
    }

    void LoadZombieNPC()
    {
        // Unity's integer Random.Range excludes the upper bound, so the NPC is one of special
        // characters 1 to 6.
        int random = Random.Range(1, 7);

        UserInfo info = ItemManager.Item.GetSpecialChar(random);

        // Slot 99 keeps the NPC apart from the player slots; ZombieNPC_Intro and ZombieNPC_Mission
        // look it up by this key.
        info.m_SlotNum = 99;

        GameObject obj = new GameObject(info.NickName);
        CharInfo charInfo = obj.AddComponent<CharInfo>();
        CharRnd rnd = charInfo.GetComponent<CharRnd>();

        rnd.SetSlotNumber(info.m_SlotNum);

        charInfo.m_SlotNum = info.m_SlotNum;

        m_CharInfo.Add(info.m_SlotNum, charInfo);
        CustomFunction.InputCharInfo(charInfo, info, true, false);

        CharCtrl_Zombie ctrl = obj.AddComponent<CharCtrl_Zombie>();
        ctrl.SetCharInfo(charInfo);

        ctrl.m_Slot = 99;
        ctrl.m_Gender = info.Gender;
        ctrl.m_Figure = info.Figure;

        ctrl.SetUserInfo(info);
        m_CharDic.Add(info.m_SlotNum, obj);
        bcx.Add(info.m_SlotNum, ctrl);
        m_Mission.Add(info.m_SlotNum, 0);

        ctrl.Init_ZombieNPC(m_gameMode);

        // Puts the NPC at the seventh spawn point, index 6.
        SetPos(99, 6);
    }

    public override void SetInfo(Dictionary<uint, UserInfo> _UserDic)
    {
        base.SetInfo(_UserDic);

        // Read after the base call fills m_User, so it counts the players in this round.
        m_userCount = m_User.Length;
    }

    #region Result
    public void Result(bool _isSuccess)
    {
        FootHoldActive(false);

        ZombieIngameUI.Inst.OnResult(_isSuccess);

        EventHub.SpeechBalloonSkip(true);

        if (_isSuccess)
        {
            foreach (var item in bcx)
            {
                if (item.Key == PlayerInfo.Inst.SlotNumber)
                {
                    // Success ending: only the local player stays at the origin, rotated 180
                    // degrees about y, turned back to human, with the win animation playing.
                    item.Value.transform.position = Vector3.zero;
                    item.Value.transform.rotation = Quaternion.Euler(0f, 180f, 0f);

                    (item.Value as CharCtrl_Zombie).ChangeHuman();
                    (item.Value as CharCtrl_Zombie).ChangeAnimationController(true);
                    (item.Value as CharCtrl_Zombie).Win();
                }
                else
                {
                    // Every other character, the NPC included, is moved 5×10^7 units along x, away
                    // from the staged ending.
                    item.Value.transform.position = new Vector3(5e7f, 0f, 0f);
                }
            }
        }
        else
        {
            // Failure ending: a green spotlight and the local player alone at the origin, without
            // the ChangeHuman and Win calls of the success branch.
            SpotlightManager.Inst.TurnOnSpotlight(ColorEnum.GREEN);

            foreach (var item in bcx)
            {
                if (PlayerInfo.Inst.SlotNumber == item.Key)
                {
                    item.Value.transform.position = Vector3.zero;
                    item.Value.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
                }
                else
                {
                    item.Value.transform.position = new Vector3(5e+7f, 0f, 0f);
                }
            }
        }
    }
    #endregion

    #region Zombie NPC
    /// <summary>
    /// Both NPC calls need LoadZombieNPC to have run first; without it, bcx[99] throws
    /// KeyNotFoundException.
    /// </summary>
    public void ZombieNPC_Intro()
    {
        (bcx[99] as CharCtrl_Zombie).ZombieReady();
    }

    public void ZombieNPC_Mission()
    {
        (bcx[99] as CharCtrl_Zombie).ZombieDance();
    }
    #endregion

    #region Move Top
    protected override void MoveTop(int _slot1, bool _isReturn)
    {
        // With _isReturn true, this puts back the character moved by the previous call. Otherwise
        // it moves _slot1 to the seventh spawn point and records the old position, but only when
        // the 7-point layout is in use.
        if (_isReturn)
        {
            // With no pending move there is nothing to restore.
            if (!m_isReturn)
                return;

            // 예외사항
            if (m_CharDic.ContainsKey(m_TempSlot))
            {
                // The moved character may have been removed in between, for example by RemoveUser,
                // so the restore is skipped if its slot is gone.
                m_CharDic[m_TempSlot].transform.position = m_TempPos;
            }

            m_isReturn = false;
        }
        else
        {
            if (m_CharDic.ContainsKey(_slot1) && m_CharPos.Length == 7)
            {
                m_isReturn = true;

                m_TempSlot = _slot1;
                m_TempPos = m_CharDic[m_TempSlot].transform.position;

                m_CharDic[m_TempSlot].transform.position = m_CharPos[6].position;
            }
        }
    }
    #endregion

    #region Coroutine
    protected override IEnumerator CheckLoading()
    {
        // All flags start true, so every position reads as loading until this coroutine reaches
        // it. Positions past the character count are cleared right after each phase.
        for (int i = 0; i < HEADCOUNT; i++)
        {
            CharLoading[i] = true;
            HumanoidAnimationLoading[i] = true;
            GenericAnimationLoading[i] = true;
        }

        CharInfo[] charInfoArr = new CharInfo[m_CharInfo.Count];
        m_CharInfo.Values.CopyTo(charInfoArr, 0);

        int index = 0;
        while (index < charInfoArr.Length)
        {
            // PosIndex is 1-based and follows the dictionary's enumeration order.
            charInfoArr[index].PosIndex = index + 1;

            while (charInfoArr[index].NowLoading)
            {
                yield return Yielders.EndOfFrame;
            }

            CharLoading[index] = false;
            index++;
        }

        while (index < HEADCOUNT)
        {
            CharLoading[index] = false;
            index++;
        }
		// Loading marks the end of the model phase, and Loading_Dance below marks the end of the
		// whole sequence.
		Loading = false;

        CharCtrl_Ingame[] charCtrlIngameArr = new CharCtrl_Ingame[bcx.Count];
        bcx.Values.CopyTo(charCtrlIngameArr, 0);

        index = 0;
        while (index < charCtrlIngameArr.Length)
        {
            while (charCtrlIngameArr[index].NowLoading)
            {
                yield return Yielders.EndOfFrame;
            }

            HumanoidAnimationLoading[index] = false;
            index++;
        }

        while (index < HEADCOUNT)
        {
            HumanoidAnimationLoading[index] = false;
            index++;
        }

        // Generic animations are requested only after every controller has finished its humanoid
        // load.
        LoadGenericAnimation();
        index = 0;
        while (index < charCtrlIngameArr.Length)
        {
            while (charCtrlIngameArr[index].NowLoadingGeneric)
            {
                yield return Yielders.EndOfFrame;
            }

            // Ready is called for each controller, and its animation must report ready before the
            // next controller is checked.
            charCtrlIngameArr[index].Ready();

            while (!charCtrlIngameArr[index].AnimationIsReady())
            {
                yield return Yielders.EndOfFrame;
            }

            GenericAnimationLoading[index] = false;
            index++;
        }

        while (index < HEADCOUNT)
        {
            GenericAnimationLoading[index] = false;
            index++;
        }

		Loading_Dance = false;
    }
    #endregion

    #region Override
    protected override void ChangeTopUser(int slot1, int slot2)
    { 
    }
    #endregion
}
