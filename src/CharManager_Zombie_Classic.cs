/*
 * Runs the zombie variant of the classic dance stage. It spawns player characters with zombie
 * outfits plus one zombie NPC in fixed slot 99, and it ends the round when every controller has
 * turned zombie. Init builds the dance table, positions the characters from a dummy prefab, then
 * loads the NPC. The OnZombie event and the RemoveUser override both share m_CtrlIngameList for
 * the all-zombie check, and either can call AllDie, which raises ForcedQuit. IngameManager_Zombie
 * drives the NPC's intro and mission dances and calls Result at the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharManager_Zombie_Classic : CharManager_Classic
{
    GameObject m_ZombieObj;
    /// <summary>
    /// Slots already infected. This keeps repeated OnZombie events for the same slot from running
    /// twice.
    /// </summary>
    List<int> m_ZombiePlayer = new List<int>();
    
    protected override void Awake()
    {
        base.Awake();
        
        EventHub.Inst.OnZombie += OnZombie;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        
        EventHub.Inst.OnZombie -= OnZombie;

        // Clears the global zombie flag so it does not carry over into the next scene.
        PlayerInfo.Inst.IsZombie = false;
    }

    public override void Init(PatternManager_Classic _pattern, int[] _fail)
    {
        PlayerInfo.Inst.IsZombie = false;

        m_FailNum = _fail;

        m_DanceTableObj = new GameObject("DanceTable");
        m_DanceTable = m_DanceTableObj.AddComponent<DanceTable>();
        float BPM = _pattern.m_Keynote.BPM;
        m_DanceTable.LoadTable(BPM, m_Mode);

        int ShadowPlayer = PlayerPrefs.GetInt("ShadowPlayer");
        // Only 1 to 6 users are accepted. For that range the zombie dummy prefab supplies the
        // stand positions as its children.
        if (m_User.Length < 1 || m_User.Length > 6)
        {
            Debug.LogError("CharManager_Classic.Init(), m_User.Length : " + m_User.Length);
        }
        else
        {
            m_DummyTr = (Instantiate(Resources.Load("Dummy/M_S_Dummy_Zombie")) as GameObject).transform;
            DummyCount = m_User.Length;
        }
        m_CharPos = new Transform[m_DummyTr.childCount];
        for (int i = 0; i < m_CharPos.Length; i++)
        {
            m_CharPos[i] = m_DummyTr.GetChild(i);
            // Flattens each stand position to ground height (y = 0), keeping x and z.
            m_CharPos[i].position = new Vector3(m_CharPos[i].position.x, 0f, m_CharPos[i].position.z);
        }
                
        for (int i = 0; i < m_User.Length; i++)
        {
            AddChar(m_User[i], BPM);

            // With the ShadowPlayer pref set to 1, the local player takes position 0 and every
            // other user shares position 1. Otherwise user i goes to position i. For example,
            // three users with the local one second in the list get positions 1, 0, 1 in the first
            // case and 0, 1, 2 in the second.
            if (ShadowPlayer == 1)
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

        LoadZombieNPC();

        StartCoroutine(CheckLoading());

        #region FootHold
        // The foothold sits at position 0's x and z, but it keeps the prefab's own height.
        if (m_User.Length != 1) //솔로 모드에서 풋홀드 제외
        {
            GameObject obj = Resources.Load("Prefab/foothold_1st") as GameObject;
            Vector3 temp = m_CharPos[0].position;
            temp.y = obj.transform.position.y;
            m_footHold = GameObject.Instantiate<GameObject>(obj);
            m_footHoldTrans = m_footHold.transform;
            m_footHoldTrans.position = temp;
        }
        #endregion
    }

    void LoadZombieNPC()
    {
        // Picks a random special character with ID 1 to 6, since the upper bound of the int
        // Random.Range is exclusive.
        UserInfo info = ItemManager.Item.GetSpecialChar(Random.Range(1, 7));
        // Slot 99 is kept for the NPC. ZombieNPC_Intro and ZombieNPC_Mission look it up by this
        // key, and it is placed at position 6.
        info.m_SlotNum = 99;
        GameObject obj = new GameObject(info.NickName);
        CharInfo charinfo = obj.AddComponent<CharInfo>();
        charinfo.GetComponent<CharRnd>().SetSlotNumber(info.m_SlotNum);
        charinfo.m_SlotNum = info.m_SlotNum;
        m_CharInfo.Add(info.m_SlotNum, charinfo);
        CustomFunction.InputCharInfo(charinfo, info, true, false);

        CharCtrl_Zombie zombie = obj.AddComponent<CharCtrl_Zombie>();
        zombie.SetCharInfo(charinfo);
        zombie.m_Slot = 99;
        zombie.m_Gender = info.Gender;
        zombie.m_Figure = info.Figure;
        zombie.SetUserInfo(info);

        m_CharDic.Add(info.m_SlotNum, obj);
        m_CtrlIngameList.Add(info.m_SlotNum, zombie);
        // The NPC is entered into the same dictionaries as players, so it also counts in the
        // all-zombie checks.
        m_Mission.Add(info.m_SlotNum, 0);

        zombie.Init_ZombieNPC(m_Mode);

        //타임라인 NPC 위치 지정
        SetPos(99, 6);
    }

    protected override void AddChar(UserInfo _info, float _bpm)
    {
        GameObject obj = new GameObject(_info.NickName);
        CharInfo charinfo = obj.AddComponent<CharInfo>();
        CharRnd rnd = charinfo.GetComponent<CharRnd>();
        rnd.SetSlotNumber(_info.m_SlotNum);
        // Player characters are built with a zombie outfit chosen by figure, in place of their
        // own.
        rnd.SetTransformObj(GetZombie(_info.Figure));
        charinfo.m_SlotNum = _info.m_SlotNum;
        m_CharInfo.Add(_info.m_SlotNum, charinfo);
        CustomFunction.InputCharInfo(charinfo, _info, true, false);

        CharCtrl_Zombie ctrl = obj.AddComponent<CharCtrl_Zombie>();
        ctrl.m_Slot = _info.m_SlotNum;
        ctrl.m_Gender = _info.Gender;
        ctrl.m_Figure = _info.Figure;
        ctrl.m_BPM = _bpm;
        ctrl.SetUserInfo(_info);
        ctrl.SetCharInfo(charinfo);

        m_CharDic.Add(_info.m_SlotNum, obj);
        m_CtrlIngameList.Add(_info.m_SlotNum, ctrl);
        m_Mission.Add(_info.m_SlotNum, 0);

        ctrl.Init(m_Mode);
    }

    /// <summary>
    /// Figures F2 to F4 get the female zombie set and M1, M3 and M4 the male one. Any other figure
    /// gets an empty ABInfo.
    /// </summary>
    public ABInfo GetZombie(FIGURE _figure)
    {
        ABInfo info = new ABInfo();
        switch (_figure)
        {
            case FIGURE.F2:
            case FIGURE.F3:
            case FIGURE.F4:
                info = ItemManager.Item.GetSetItem(GameDefine.ZombieBoardID_Female).ABInfo; break;
            case FIGURE.M1:
            case FIGURE.M3:
            case FIGURE.M4:
                info = ItemManager.Item.GetSetItem(GameDefine.ZombieBoardID_Male).ABInfo; break;
        }
        return info;
    }

    void OnZombie(int _slot, bool _isZombie)
    {
        // Only infection events are handled. An event with _isZombie false does nothing.
        if (_isZombie)
        {
            if (m_ZombiePlayer.Contains(_slot))
            {
                return;
            }

            if (m_CtrlIngameList.ContainsKey(_slot))
            {
                (m_CtrlIngameList[_slot] as CharCtrl_Zombie).ChangeZombie();
            }

            // The infection UI is shown only when the infected slot belongs to the local player.
            if (PlayerInfo.Inst.SlotNumber == _slot)
            {
                ZombieIngameUI.Inst.OnInfection();
            }

            m_ZombiePlayer.Add(_slot);
            // Returns as soon as any controller, the NPC included, is not yet a zombie. AllDie
            // runs only when none is left human.
            foreach (var v in m_CtrlIngameList)
            {
                if (!(v.Value as CharCtrl_Zombie).m_isZombie)
                {
                    return;
                }
            }

            AllDie();
        }
    }

    void AllDie()
    {
        ZombieIngameUI.Inst.IsAlive = false;
        // Raises the forced-quit event. IngameManager_Zombie handles it to end the round early.
        EventHub.ForcedQuit();
    }

    protected override void RemoveUser(uint _uid)
    {
        for (int i = 0; i < m_User.Length; i++)
        {
            if (m_User[i].m_UID == _uid)
            {
                int slot = m_User[i].m_SlotNum;
                m_DisconnetUser.Add(slot);

                EventHub.DisconnectUser(slot);

                // The user's character is destroyed and taken out of all lookups, so it drops out
                // of the all-zombie check that follows.
                Destroy(m_CharDic[slot]);
                m_CharDic.Remove(slot);
                m_CtrlIngameList.Remove(slot);
                m_CharInfo.Remove(slot);
            }
        }

        InGameManager_Classic mgr = FindObjectOfType<InGameManager_Classic>();
        if (mgr != null)
        {
            mgr.UpdateTopSlot();
        }

        // Removing the last human user can leave only zombies, so the same end check as OnZombie
        // runs here.
        foreach (var v in m_CtrlIngameList)
        {
            if (!(v.Value as CharCtrl_Zombie).m_isZombie)
            {
                return;
            }
        }

        AllDie();
    }

    public void Result(bool _isSuccess)
    {
        FootHoldActive(false);
        ZombieIngameUI.Inst.OnResult(_isSuccess);

        EventHub.SpeechBalloonSkip(true);
        // On success only the local player's character stays at the origin, turned 180 degrees,
        // changed back to human and playing the win animation. All other characters are moved
        // 50,000,000 units along x.
        if (_isSuccess)
        {
            var e = m_CtrlIngameList.GetEnumerator();
            while (e.MoveNext())
            {
                if (e.Current.Key == PlayerInfo.Inst.SlotNumber)
                {
                    e.Current.Value.transform.position = Vector3.zero;
                    e.Current.Value.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
                    (e.Current.Value as CharCtrl_Zombie).ChangeHuman();
                    (e.Current.Value as CharCtrl_Zombie).ChangeAnimationController(true);

                    (e.Current.Value as CharCtrl_Zombie).Win();
                }
                else
                {
                    e.Current.Value.transform.position = new Vector3(50000000f, 0f, 0f);
                }
            }
        }
        else
        {
            // On failure the local character is still put at the origin with the same facing. The
            // others are moved away under a green spotlight, and the character stays a zombie.
            SpotlightManager.Inst.TurnOnSpotlight(ColorEnum.GREEN);
            var e = m_CtrlIngameList.GetEnumerator();
            while (e.MoveNext())
            {
                if (PlayerInfo.Inst.SlotNumber == e.Current.Key)
                {
                    e.Current.Value.transform.position = Vector3.zero;
                    e.Current.Value.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
                }
                else
                {
                    e.Current.Value.transform.position = new Vector3(50000000f, 0f, 0f);
                }
            }
        }
    }

    public void ZombieNPC_Intro()
    {
        (m_CtrlIngameList[99] as CharCtrl_Zombie).ZombieReady();
    }

    public void ZombieNPC_Mission()
    {
        (m_CtrlIngameList[99] as CharCtrl_Zombie).ZombieDance();
    }
    
    #region OverrideFunction
    /// <summary>
    /// Left empty, so calls to ChangeTop do nothing in this mode.
    /// </summary>
    protected override void ChangeTop(int _slot1, int _slot2)
    {
    }
    #endregion
}
