/*
 * Sends quest progress to the server and completes quests. RecvInvite and SendTutorialCount
 * reserve progress on a QuestInfo by raising TempCount, then push (quest id, 1) pairs into
 * m_Queue. The SendCount coroutine drains the queue one request at a time, waiting for the count
 * component's success or failure callback before sending the next. CompleteQuest and InviteSuccess
 * show the loading screen and send a completion request, and either completion callback closes it.
 */
using UnityEngine;
using System.Collections;

public class NetScenario_Quest : MonoBehaviour
{
    NetComponent_QuestCount m_Count;
    NetComponent_QuestComplete m_Complete;
    /// <summary>
    /// Holds boxed ints in strict pairs, quest id then count; every producer enqueues both values
    /// and SendCount dequeues both, so enqueuing a single value would misalign every later request.
    /// </summary>
    Queue m_Queue = new Queue();

    /// <summary>
    /// True while a SendCount coroutine runs; producers check it so only one coroutine drains the
    /// queue, and items added in the meantime are picked up by that coroutine's loop.
    /// </summary>
    bool            m_isSending;
    bool            m_isSendSuccess;

    /// <summary>
    /// Quest watched by IsTutorialCountSendComplete; -1 matches no quest until SendTutorialCount
    /// sets it.
    /// </summary>
    int             m_questID = -1;
    public bool     m_isCheck = false;
    bool            m_tutorialComplete = false;
    void Awake()
    {
        m_Complete  = new NetComponent_QuestComplete();
        m_Complete.SuccessCallback += SuccessComplete;
        m_Complete.FailureCallback += FailureComplete;

        m_Count     = new NetComponent_QuestCount();
        m_Count.SuccessCallback += SuccessCount;
        m_Count.FailureCallback += FailureCount;    
    }
    /// <summary>
    /// Cleared before each count request and set by either count callback; SendCount polls it to
    /// wait for the reply.
    /// </summary>
    bool m_SendComplete = true;
    void OnDestroy()
    {
        m_Complete.Dispose();
    }
	public void InviteSuccess(int _id, int _slotID)
    {
        NetLoading.Inst.StartLoading();

        m_Complete.CompleteQuest( _id, _slotID);
        m_Complete.OnEvent();
    }

    public void CompleteQuest(int _id, int _slotID)
    {
        NetLoading.Inst.StartLoading();

        m_Complete.CompleteQuest(_id, _slotID);
        m_Complete.OnEvent();
    }
    public void RecvInvite( int _count )//받은 초대 수 만큼
    {
        if(_count == 0 )
        {
            DEBUG.Log("누적횟수가 0일수 없습니다(친구초대)");
            return;
        }

        // Spreads the invite count over quests 2, 3 and 4 in that order. Example: with _count 5,
        // quest 2 (MaxCount 3, NowCount 1, TempCount 0) gives _getCount 2 and leaves 3; quest 3
        // with room for 5 takes those 3, and the loop breaks.
        for(int i = 2; i < 5; ++i)
        {
            QuestInfo _info = QuestManager.Inst.GetQuest(i);

            int _slot = 0;
            //아직 slotid를 할당받지 않았다면
            if (_info.Slot == -1)
            {
                //slot id를 할당받고
                _slot = QuestManager.Inst.AllocationSlotNum();
                //할당받은 slot id를 저장시킨다.
                _info.Slot = _slot;
            }
            //할당받았다가 취소된 슬롯을 가지고있다면 해당값을 사용한다.
            else
            {
                _slot = _info.Slot;
            }
            //받을수 있는 횟수를 할당받는다.
            int _getCount = _info.MaxCount - _info.NowCount - _info.TempCount;

            //받을수 있는 횟수가 보낼 횟수보다 크다면
            if (_getCount >= _count)
            {
                _getCount = _count;
            }

            _count -= _getCount;
            //보낼 횟수가 0이면 다음 퀘스트로
            if (_getCount == 0)
            {
                continue;
            }

            // Each unit becomes its own (id, 1) pair, and TempCount rises at once, so later calls
            // see this room as taken before the server confirms it.
            for( ; _getCount > 0 ; --_getCount)
            {
                m_Queue.Enqueue( i);//퀘스트 번호
                m_Queue.Enqueue( 1);//횟수
                _info.TempCount++;
            }

            if(_count == 0 )
            {
                break;
            }
        }

        if( m_isSending == false)
        {
            StartCoroutine(SendCount());
        }
    }

    public void SendTutorialCount(int _questID)
    {
        m_questID = _questID;
        m_tutorialComplete = false;
        
        QuestInfo _info = QuestManager.Inst.GetQuest(m_questID);
        m_Queue.Enqueue(_questID);//퀘스트 번호
        m_Queue.Enqueue(1);//횟수
        _info.TempCount++;

        if (m_isSending == false)
        {
            StartCoroutine(SendCount());
        }
    }

    public bool IsTutorialCountSendComplete()
    {
        return m_tutorialComplete;
    }

    IEnumerator SendCount()//server로 보낼 횟수를 소요한다.
    {
        m_isSending = true;

        while (m_Queue.Count != 0)
        {
            m_SendComplete = false;

            int         _id         = (int)m_Queue.Dequeue();
            QuestInfo   _info       = QuestManager.Inst.GetQuest(_id);
            int         _slotId     = _info.Slot;
            int         _addcount   = (int)m_Queue.Dequeue();

            m_Count.Count(_id,_slotId,_addcount);
            m_Count.OnEvent();

            while(!m_SendComplete)
            {
                yield return Yielders.FixedUpdate;
            }

            //성공했다면 퀘스트의 히든횟수만큼 제해준다.
            if (m_isSendSuccess == true)
            {
                // Only a success releases the reserved TempCount; after a failure the reservation
                // stays on the quest.
                _info.TempCount -= _addcount;
            }

            // For the tutorial quest, waits for QuestManager to finish its update, so
            // IsTutorialCountSendComplete turns true only after the refreshed data is in place.
            if(m_questID == _id )
            {
                QuestManager.Inst.UpdateQuest();

                while (QuestManager.Inst.IsUpdating())
                {
                    yield return null;
                }
                m_tutorialComplete = true;
            }
        }

        m_isCheck   = false;
        m_isSending = false;
    }

    void SuccessCount()
    {
        m_isSendSuccess = true;
        m_SendComplete = true;
    }
    void FailureCount()
    {
        m_isSendSuccess = false;
        m_SendComplete = true;
    }

    void SuccessComplete()
    {
        NetLoading.Inst.EndLoadingImmediately(false);
    }

    void FailureComplete()
    {
        NetLoading.Inst.EndLoadingImmediately(false);
    }
}
