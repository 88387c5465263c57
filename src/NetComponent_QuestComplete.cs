/*
 * Ends a quest on the server. CompleteQuest stores the quest and slot IDs, OnComponent sends the
 * end request, and RecvResult reports the outcome.
 */
using UnityEngine;

public class NetComponent_QuestComplete : EventComponent_SuccessOrFailure
{
    int m_ID, m_SlotID;

    public NetComponent_QuestComplete()
    {
        m_PacketListner.AddPacketProc(PacketType.SC_ANS_QUEST, RecvResult);
    }

    protected override void OnComponent()
    {
        base.OnComponent(); 

        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (ushort)PacketType.CS_REQ_QUEST;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)PROTOCOL_MISSION.CS_END_MISSION);
        // Only the slot ID is sent, and m_ID is kept for the success event, so CompleteQuest must
        // run before this request goes out.
        pac.Write(m_SlotID);
        pac.Send();
    }

    public void CompleteQuest(int _id, int _slotID)
    {
        m_ID = _id;
        m_SlotID = _slotID;
    }

    void RecvResult(Packet _pac)
    {
        if (_pac.ReadAsUInt08() != (int)PROTOCOL_MISSION.SC_END_MISSION)
            return;
        
       int result = _pac.ReadAsUInt08();
        // Result values other than SUCCEED and FAIL call neither Success nor Failure.
        switch (result)
        {
            case (int)QUEST_END_RESULT.SUCCEED:
				{
					// The quest's reward changes the purse, so it is fetched again.
					ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO, true);
					EventHub.CompleteQuestSuccess(m_ID, m_SlotID);

					Success();
				}
				break;

            case (int)QUEST_END_RESULT.FAIL:
				{
					Failure();
				}
				break;
        }
    }
}
