/*
 * Keeps the quest table from BinaryDataReader in step with server events and drives the invite
 * flow. Awake sets the static Inst, adds a NetScenario_Quest for requests and subscribes to three
 * EventHub events for refresh state, counts and completion; OnDestroy removes them. Init must run
 * before any quest lookup. Invite mails are queued, counted and reported through the network
 * component once loading is complete, after which a coroutine deletes them and may show a notice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestManager : MonoBehaviour
{
    /// <summary>
    /// Quest table keyed by quest ID and filled by Init; every lookup below needs Init to have run.
    /// Handlers edit the QuestInfo entries in place.
    /// </summary>
    private Dictionary<int, QuestInfo> m_QuestList;

    private NetScenario_Quest m_Net;

    public static QuestManager Inst;

    /// <summary>
    /// Raised by UpdateQuest and cleared by the OnUpdateQuest event; InviteComplete waits on it
    /// before sending invite results.
    /// </summary>
    private bool m_isUpdating = false;
    /// <summary>
    /// Becomes true 5 seconds after Init and gates the invite notice popup.
    /// </summary>
    private bool m_TimeCheck = false;
    /// <summary>
    /// False between LoadStart and LoadComplete; invites received meanwhile are only queued.
    /// </summary>
    private bool m_isComplete = false;
    public bool ClearBubbleModeThisTime = false;


    /// <summary>
    /// Invites received but not yet reported; SendRecvInvite sends the count and resets it to 0.
    /// </summary>
    private int InviteCount = 0;
    /// <summary>
    /// Slots handed out by AllocationSlotNum but not yet used by a quest; DeleteTempSlot releases
    /// them.
    /// </summary>
    private List<int> m_TempSlotList = new List<int>();

    private List<MailItemInfo> m_InviteMail = new List<MailItemInfo>();
    //==========================================================================================
    #region 이벤트함수
    private void Awake()
    {
        // The static Inst points at the most recently woken instance.
        Inst = this;

        m_Net = this.gameObject.AddComponent<NetScenario_Quest>();
        EventHub.Inst.OnUpdateQuest += UpdateSuccess;
        EventHub.Inst.OnCompleteQuestSuccess += CompleteQuestSuccess;
        EventHub.Inst.OnAddQuestCount += AddQuestCount;
    }

    private void OnDestroy()
    {
        EventHub.Inst.OnUpdateQuest -= UpdateSuccess;
        EventHub.Inst.OnCompleteQuestSuccess -= CompleteQuestSuccess;
        EventHub.Inst.OnAddQuestCount -= AddQuestCount;
    }

    /// <summary>
    /// 퀘스트 업데이트 성공했을때 이벤트
    /// </summary>
    private void UpdateSuccess()
    {
        m_isUpdating = false;
    }

    private void TimeCheck()
    {
        m_TimeCheck = true;
    }

    #endregion
    //==================================================================================
    /// <summary>
    /// 퀘스트 리스트 초기화
    /// </summary>
    public void Init()
    {
        m_QuestList = BinaryDataReader.QuestInfo;
        // TimeCheck is invoked by name after 5 seconds, so invite notices stay silent right after
        // start-up.
        Invoke("TimeCheck", 5f);
    }

    /// <summary>
    /// 퀘스트 리스트에 넣어줌
    /// </summary>
    public void UpdateQuest(QuestInfo _info)
    {
        // Only IDs already in the table are updated, and only the six progress fields; the rest of
        // the entry is kept.
        if (m_QuestList.ContainsKey(_info.ID))
        {
            m_QuestList[_info.ID].NowCount = _info.NowCount;
            m_QuestList[_info.ID].IsComplete = _info.IsComplete;
            m_QuestList[_info.ID].Slot = _info.Slot;
            m_QuestList[_info.ID].IsLimit = _info.IsLimit;
            m_QuestList[_info.ID].LimitTime = _info.LimitTime;
            m_QuestList[_info.ID].CompleteTime = _info.CompleteTime;
        }
        else
        {
            DEBUG.Log("퀘스트테이블에 없는 아이디입니다");
        }
    }

    public void LoadStart()
    {
        m_isComplete = false;
    }
    public void LoadComplete()
    {
        m_isComplete = true;
        // Invites queued while loading are reported once loading finishes.
        if(InviteCount != 0)
        {
            SendRecvInvite();
        }
    }

    /// <summary>
    /// 이벤트 퀘스트 리스트 전달
    /// </summary>
    public List<QuestInfo> GetEventList()
    {
        List<QuestInfo> _temp = new List<QuestInfo>();

        // Every non-tutorial quest is returned, in the dictionary's enumeration order;
        // GetTutorialList returns the rest.
        foreach (KeyValuePair<int, QuestInfo> _quest in m_QuestList)
        {
            if (_quest.Value.Type != QUEST_TYPE.TUTORIAL)
            {
                _temp.Add(_quest.Value);
            }
        }

        return _temp;
    }

    /// <summary>
    /// 튜토리얼 퀘스트 리스트 전달
    /// </summary>
    public List<QuestInfo> GetTutorialList()
    {
        List<QuestInfo> _temp = new List<QuestInfo>();

        foreach (KeyValuePair<int, QuestInfo> _quest in m_QuestList)
        {
            if (_quest.Value.Type == QUEST_TYPE.TUTORIAL)
            {
                _temp.Add(_quest.Value);
            }
        }

        return _temp;
    }

    /// <summary>
    /// 사용되지 않는 슬롯번호를 알아와서 리턴
    /// </summary>
    public int AllocationSlotNum()
    {
        List<int> _temp = new List<int>();

        foreach (QuestInfo _info in  m_QuestList.Values)
        {
            _temp.Add(_info.Slot);
        }

        // Returns the lowest number that no quest uses as its slot and that is not already
        // reserved, and reserves it. Example: quest slots 0, 1 and 3 with 2 reserved give 4.
        for (int i = 0; i < int.MaxValue; i++)
        {
            if (!_temp.Contains(i) && !m_TempSlotList.Contains(i))
            {
                m_TempSlotList.Add(i);
                return i;
            }

        }

        return -1;
    }

    public void DeleteTempSlot(int _slot)
    {
        if(m_TempSlotList.Contains(_slot))
        {
           m_TempSlotList.Remove(_slot); 
        }
    }

    /// <summary>
    /// 해당 ID의 QuestInfo를 리턴해줌
    /// </summary>
    /// <param name="_id">퀘스트ID</param>
    /// <returns>QuestInfo</returns>
    public QuestInfo GetQuest(int _id)
    {
        if (m_QuestList.ContainsKey(_id))
        {
            return m_QuestList[_id];
        }
        return null;
    }

    /// <summary>
    /// 퀘스트 완료시킴
    /// </summary>
    public void CompleteQuest(int _id, int _slotID)
    {
        DEBUG.Log("아이디:" + _id + ", 슬롯:" + _slotID);
        m_Net.CompleteQuest(_id, _slotID);
    }


    /// <summary>
    /// 초대가 다 완료시 초대를 완료
    /// </summary>
    public void InviteSuccess()
    {
        StartCoroutine(InviteComplete());
    }

    /// <summary>
    /// 완료시 초대를 다했는지 확인
    /// </summary>
    IEnumerator InviteComplete()
    {
        // A fresh quest refresh is requested, and the coroutine waits a frame at a time until
        // UpdateSuccess clears the flag, so the slots sent below come from the refreshed table.
        // Every quest whose popup is POPUP_INVITE then gets its own InviteSuccess call.
        UpdateQuest();

        while(m_isUpdating)
        {
            yield return Yielders.EndOfFrame;
        }


        foreach (QuestInfo info in m_QuestList.Values)
        {
            if (info.PopupUI == "POPUP_INVITE")
            {
                m_Net.InviteSuccess(info.ID, info.Slot);
            }
        }
    }

    /// <summary>
    /// 퀘스트의 배틀 결과가 나왔을때 그것을 저장하는 함수
    /// </summary>
    /// <param name="_id"></param>
    /// <param name="_slotID"></param>
    private void AddQuestCount(int _id, int _slotID, int _count)
    {
        // Battle results overwrite the slot and add to NowCount, e.g. 3 plus 2 gives 5, then the
        // event window is refreshed; unknown IDs are only logged.
        if (m_QuestList.ContainsKey(_id))
        {
            m_QuestList[_id].Slot = _slotID;
            m_QuestList[_id].NowCount += _count;
            EventHub.UpdateEventWindow();
        }
        else
        {
            DEBUG.Log("해당하는 ID의 퀘스트가 없음(AddQuestCount)");
        }
    }

    /// <summary>
    /// 현재 가지고 잇는 퀘스트 리스트를 업데이트 해달라고 전송
    /// </summary>
    public void UpdateQuest()
    {
        // Marks the update as pending before asking ItemManager, so IsUpdating and InviteComplete
        // see it at once.
        m_isUpdating = true;
        ItemManager.UpdateUserInfo(USERINFO_TYPE.QUEST_INVEN, true);
    }

    /// <summary>
    /// 업데이트 중인지 확인
    /// </summary>
    public bool IsUpdating()
    {
        return m_isUpdating;
    }

    /// <summary>
    /// 초대기능에 대한 로직이 완료시 들어옴
    /// </summary>
    /// <param name="_mailInfo"></param>
    public void RecvInvite(MailItemInfo _mailInfo)
    {
        // A mail already queued is ignored. Others are queued and counted, then reported now when
        // loading is complete, or otherwise at LoadComplete.
        if (m_InviteMail.Contains(_mailInfo))
        {
            return;
        }       
        if (m_isComplete)
        {
            InviteCount++;
            m_InviteMail.Add(_mailInfo);
            SendRecvInvite();
        }
        else
        {
            InviteCount++;
            m_InviteMail.Add(_mailInfo);
        }
    }

    public void SendTutorialCount(int _questID)
    {
        m_Net.SendTutorialCount(_questID);
    }
    public bool IsTutorialCountSendComplete()
    {
        return m_Net.IsTutorialCountSendComplete();
    }
   
    /// <summary>
    /// 초대 수만큼 퀘스트를 증가시킨다.
    /// </summary>
    private void SendRecvInvite()
    {
        // m_isCheck is raised before the request so CheckInviteComplete waits for it to fall;
        // InviteCount is cleared right after the count is sent.
        m_Net.m_isCheck = true;
        m_Net.RecvInvite(InviteCount);
        InviteCount = 0;
        StartCoroutine(CheckInviteComplete());
    }

    IEnumerator CheckInviteComplete()
    {
        while (m_Net.m_isCheck)
        {
            yield return Yielders.FixedUpdate;
        }

        // After the reply, every queued mail is deleted, with a loading indicator started for
        // each, and then the queue is cleared.
        for (int i = 0; i < m_InviteMail.Count; i++)
        {
            NetLoading.Inst.StartLoading();
            MailManager.Inst.DeleteMail(m_InviteMail[i].MailUniqueID);

            // A notice naming the sender appears only after the start-up delay, outside gameplay,
            // with a SceneManager present, and when quest 4 is not FullCharge. Quest ID 4 must
            // exist, or the dictionary indexer throws.
            if(m_TimeCheck && SceneManager.Inst != null && !SceneManager.IsIngame && !m_QuestList[4].FullCharge)
            {
                UIManager.Inst.Popup_Message(TextEnum.Invite_NoticeMessage, m_InviteMail[i].Sender);
            }
        }
        m_InviteMail.Clear();
    }

    #region 이벤트 호출시 리턴함수
    /// <summary>
    /// 퀘스트 완료됬을때 퀘스트 완료로 바꿔줌
    /// </summary>
    /// <param name="_id"></param>
    /// <param name="_slot"></param>
    private void CompleteQuestSuccess(int _id, int _slot)
    {
        // Only IsComplete changes; _slot is not used.
        if (m_QuestList.ContainsKey(_id))
        {
            m_QuestList[_id].IsComplete = true;
            EventHub.UpdateEventWindow();
        }
        else
        {
            DEBUG.Log("해당하는 ID의 퀘스트가 없음(퀘스트 완료시)");
        }
    }
    #endregion
    //======================================================================================
}
