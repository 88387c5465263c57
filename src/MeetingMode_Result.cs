/*
 * Builds the meeting result screen. It keeps each slot's user and gender type from meeting setup,
 * records whom each player selected, and draws arrows between character positions read from a
 * loaded dummy's children. PlayLine follows the selections as a chain starting at Male1, jumps to
 * the lowest unvisited type when the chain closes, and marks players who chose no one.
 * IsSelectSuccess tests whether a choice was mutual. Arrows and markers are collected for
 * HideArrow and OnDestroy, and the dummy is destroyed together with this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MeetingMode_Result : MonoBehaviour 
{
    private class MeetingResult
    {
        public UserInfo m_Info;
        public MeetingGenderType m_Type;
        public MeetingGenderType m_SelectPartner = MeetingGenderType.None;
        public MeetingResult(UserInfo _info, MeetingGenderType _slottype)
        {
            m_Info = _info;
            m_Type = _slottype;
        }
    }

    /// <summary>
    /// Types of the players who selected the local player; OnRecvSelectPartner fills it and
    /// IsSelectMe reads it.
    /// </summary>
    List<MeetingGenderType> SelectMe = new List<MeetingGenderType>();
    /// <summary>
    /// Result entries keyed by slot number, created in RecvMeetingInitComplete, where Add throws if
    /// a slot repeats.
    /// </summary>
    Dictionary<int, MeetingResult> m_Data = new Dictionary<int, MeetingResult>();
    bool m_isDraw = false;
    public bool IsDrawing
    {
        get { return m_isDraw; }
    }
    public GameObject m_Line_Blue;
    public GameObject m_Line_Red;
    public GameObject m_Line_Fail;
    List<GameObject> m_DestroyObj = new List<GameObject>();
    Transform[] m_CharPos;
    Transform m_Dummy;

    private void Awake()
    {
        EventHub.Inst.OnRemoveUser += RemoveUser;
        EventHub.Inst.OnRecvMeetingInitComplete += RecvMeetingInitComplete;
        EventHub.Inst.OnRecvSelectPartner += OnRecvSelectPartner;
    }
    private void OnDestroy()
    {
        EventHub.Inst.OnRemoveUser -= RemoveUser;
        EventHub.Inst.OnRecvMeetingInitComplete -= RecvMeetingInitComplete;
        EventHub.Inst.OnRecvSelectPartner -= OnRecvSelectPartner;
        if (m_DestroyObj.Count != 0)
        {
            for (int i = 0; i < m_DestroyObj.Count; i++)
            {
                if (m_DestroyObj[i] != null)
                {
                    Destroy(m_DestroyObj[i]);
                }
            }
        }
        if(m_Dummy != null)
        {
            Destroy(m_Dummy.gameObject);
        }
    }
    void RemoveUser(uint _uid)
    {
        var iter = m_Data.GetEnumerator();
        while(iter.MoveNext())
        {
            if(iter.Current.Value.m_Info.m_UID == _uid)
            {
                if(SelectMe.Contains(iter.Current.Value.m_Type))
                {
                    SelectMe.Remove(iter.Current.Value.m_Type);
                }
                // The loop breaks right after the removal, so the enumerator is never advanced
                // once the dictionary has changed.
                m_Data.Remove(iter.Current.Key);
                break;
            }
        }        
    }

    private void Start()
    {
        Init();
    }
    private void Init()
    {
        // The dummy's children, in order, give the character positions, and their height is forced
        // to 0. PlayLine indexes them by the integer value of MeetingGenderType.
        m_Dummy = ((GameObject)Instantiate(Resources.Load("Dummy/M_S_Dummy_Meeting_Result"))).transform;
        m_CharPos = new Transform[m_Dummy.childCount];
        for (int i = 0; i < m_CharPos.Length; i++)
        {
            m_CharPos[i] = m_Dummy.GetChild(i);
            m_CharPos[i].position = new Vector3(m_CharPos[i].position.x, 0f, m_CharPos[i].position.z);
        }
    }
    void OnRecvSelectPartner(int _slot, uint _selectPartnerUID)
    {
        // A selection from a slot with no entry is not stored, but it still counts toward SelectMe
        // when it names the local player.
        MeetingGenderType selecttype = MeetingMode_UI.Inst.GetType(_selectPartnerUID);
        if(m_Data.ContainsKey(_slot))
            m_Data[_slot].m_SelectPartner = selecttype;
        if(_selectPartnerUID == PlayerInfo.Inst.m_UID)
            SelectMe.Add(MeetingMode_UI.Inst.GetType(_slot));
    }
    /// <summary>
    /// Destroys every arrow and marker drawn so far and empties the list, so a new PlayLine starts
    /// with none shown.
    /// </summary>
    public void HideArrow()
    {
        for (int i = 0; i < m_DestroyObj.Count; i++)
        {
            if (m_DestroyObj[i] != null)
            {
                Destroy(m_DestroyObj[i]);
            }
        }
        m_DestroyObj.Clear();
    }
    void RecvMeetingInitComplete()
    {
        CharManager_Ingame cm = FindObjectOfType<CharManager_Ingame>();
        UserInfo[] info = cm.GetUserInfo();
        for (int i = 0; i < info.Length; i++)
        {
            // 이 시점에서 슬롯타입을 뽑을 수 있음
            MeetingResult instmr = new MeetingResult(info[i], MeetingMode_UI.Inst.GetType(info[i].m_SlotNum));
            m_Data.Add(info[i].m_SlotNum, instmr);
        }
    }
    public void SetPos(CharCtrl_Ingame[] _ctrl)
    {
        // _ctrl[i] goes to dummy child i, so _ctrl must not be longer than the number of children;
        // null entries are skipped.
        for(int i = 0; i < _ctrl.Length; i++)
        {
            if(_ctrl[i] != null)
            {
                _ctrl[i].transform.position = m_CharPos[i].position;
                _ctrl[i].transform.rotation = m_CharPos[i].rotation;
            }
        }
    }
    public bool IsSelectMe(MeetingGenderType _type)
    {
        return SelectMe.Contains(_type);
    }
    /// <summary>
    /// 서로간의 선택이 성공했는지 확인. 상대방이 Me를 선택했는지, 상대방이 Me를 선택했다면 상대방이 선택한 유저가 Me인지
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    public bool IsSelectSuccess(MeetingGenderType _type)
    {
        // Checks that the player _type chose has chosen _type back: if Male1 selected Female2 and
        // Female2 selected Male1, the result is true. It is false when _type has no entry or when
        // no entry has the chosen type.
        int slotnum = MeetingMode_UI.Inst.GetSlot(_type);
        if(m_Data.ContainsKey(slotnum))
        {
            MeetingGenderType selectType = m_Data[slotnum].m_SelectPartner;
            var iter = m_Data.Values.GetEnumerator();
            while(iter.MoveNext())
            {
                if(iter.Current.m_Type == selectType)
                {
                    return iter.Current.m_SelectPartner == _type;
                }
            }
        }
        return false;
    }
    public void StartPlayLine()
    {
        StartCoroutine(PlayLine());
    }
    IEnumerator PlayLine()
    {
        m_isDraw = true;
        MeetingGenderType nexttype = MeetingGenderType.Male1;
        List<MeetingGenderType> Endtype = new List<MeetingGenderType>();
        // Six steps, one per gender type. Types below 3 get blue lines and the rest get red ones,
        // and each step marks the current type as visited before drawing its choice.
        for(int i = 0;i<6;++i)
        {
            var iter = m_Data.GetEnumerator();
            bool m_isfemale = false;
            CharManager_Ingame CharManager = FindObjectOfType<CharManager_Ingame>();
            Camera uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
            Endtype.Add(nexttype);
            while(iter.MoveNext())
            {
                // If no entry has this type, for example after that user left, nothing is drawn
                // and the visited check below moves on.
                if(iter.Current.Value.m_Type == nexttype)
                {
                    GameObject LineObj;
                    if (iter.Current.Value.m_SelectPartner != MeetingGenderType.None)
                    {
                        SoundManager.Inst.PlaySE(eSoundEffect.Meeting_MoveArrow);
                        if((int)nexttype < 3)
                        {
                            LineObj = Instantiate(m_Line_Blue);
                            m_isfemale = false;
                        }
                        else
                        {
                            LineObj = Instantiate(m_Line_Red);
                            m_isfemale = true;
                        }
                        m_DestroyObj.Add(LineObj);
                        ArrowLineRenderer lineScript = LineObj.GetComponent<ArrowLineRenderer>();
                        if((int)nexttype < 3)
                        {
                            lineScript.Setting(Color.red, new Vector3(0f, 0.65f, 0f));
                            // The two line ends are shifted 0.3 along x toward each other, in
                            // opposite directions for each side.
                            lineScript.Input(m_CharPos[(int)nexttype].position + new Vector3(0.3f, 0,0), m_CharPos[(int)iter.Current.Value.m_SelectPartner].position - new Vector3(0.3f, 0, 0));
                        }
                        else
                        {
                            lineScript.Setting(Color.green, new Vector3(0f, 0.85f, 0f));
                            lineScript.Input(m_CharPos[(int)nexttype].position - new Vector3(0.3f, 0, 0), m_CharPos[(int)iter.Current.Value.m_SelectPartner].position + new Vector3(0.3f, 0, 0));
                        }
                        // Each arrow finishes drawing before the next step begins.
                        while (lineScript.IsDrawing)
                        {
                            yield return Yielders.EndOfFrame;
                        }
                        // The success sound plays only on arrows drawn from types 3 and up, and
                        // only when that choice is mutual.
                        if(m_isfemale)
                        {
                            if (IsSelectSuccess(iter.Current.Value.m_Type))
                            {
                                SoundManager.Inst.PlaySE(eSoundEffect.Meeting_Arrow);
                            }
                            
                        }
                        nexttype = iter.Current.Value.m_SelectPartner;
                    }
                    else
                    {
                        // No selection: a fail marker is placed under this object at a fixed local
                        // position for the type and shown for one second, then the chain restarts
                        // from Male1.
                        SoundManager.Inst.PlaySE(eSoundEffect.Meeting_NoArrow);
                        LineObj = Instantiate(m_Line_Fail);
                        m_DestroyObj.Add(LineObj);
                        LineObj.SetActive(true);
                        LineObj.transform.parent = transform;
                        LineObj.transform.localScale = Vector3.one;
                        LineObj.transform.localRotation = Quaternion.identity;
                        switch (nexttype)
                        {
                            case MeetingGenderType.Male1:
                                LineObj.transform.localPosition = new Vector3(-210, -162, 0); break;
                            case MeetingGenderType.Male2:
                                LineObj.transform.localPosition = new Vector3(-168, -36, 0); break;
                            case MeetingGenderType.Male3:
                                LineObj.transform.localPosition = new Vector3(-138, 50, 0); break;
                            case MeetingGenderType.Female1:
                                LineObj.transform.localPosition = new Vector3(210, -162, 0); break;
                            case MeetingGenderType.Female2:
                                LineObj.transform.localPosition = new Vector3(170, -36, 0); break;
                            case MeetingGenderType.Female3:
                                LineObj.transform.localPosition = new Vector3(130, 50, 0); break;
                        }
                        yield return Yielders.GetSecond(1f);
                        nexttype = MeetingGenderType.Male1;
                    }
                    break;
                }
            }
            // A closed chain continues from the lowest unvisited type, so Male1 → Female2 → Male1
            // moves on to Male2. If all six types are visited, nexttype is left as it is.
            if(Endtype.Contains(nexttype))
            {
                for(int j = 0;j < 6; ++j)
                {
                    if (!Endtype.Contains((MeetingGenderType)j))
                    {
                        nexttype = (MeetingGenderType)j;
                        break;
                    }
                }
            }
        }
        // IsDrawing stays true for the whole sequence, including every wait.
        m_isDraw = false;
    }
}
