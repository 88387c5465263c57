/*
 * Requests several kinds of ranking list and fills RankingManager from the replies. Each public
 * Req method starts the component, empties the matching list in RankingManager, then sends a
 * request. Type 402 with kind 7 or 6 asks for the top or group ladder list. Type 400 with kinds 1
 * to 4 asks for the level, family, couple or IQ list. Two handlers registered in the constructor
 * read the replies: RecvRank for the type-400 lists and RecvLadder for the ladder lists. Each
 * handler switches on the kind byte that leads the reply. Because the list is emptied before
 * sending, entries from an earlier request never mix with the new reply.
 */
using UnityEngine;

public class NetComponent_ReqRanking : EventComponent_SuccessOrFailure
{
    public NetComponent_ReqRanking()
        : base ()
    {
        this.m_PacketListner.AddPacketProc(PacketType.SC_ANS_RANK, this.RecvRank);
        this.m_PacketListner.AddPacketProc(PacketType.SC_ANS_LADDER, this.RecvLadder);
    }

    /// <summary>
    /// 상위랭킹 요청
    /// </summary>
    public void ReqTopRanking()
    {
        // Each Req method calls base.OnComponent itself instead of overriding it, so the base
        // handling runs before whichever request the caller chose is sent.
        base.OnComponent();

        // Emptied before sending, so the reply's entries are added to a clean list.
        RankingManager.Inst.ResetTopRanking();

        Packet pac = new Packet();

        pac.Refresh();
        pac.Type = 402;
        pac.Write(NetworkManager.Network_Key);
        // Kind 7 is answered through case 7 of RecvLadder.
        pac.Write((byte)7);
        pac.Send();
    }

    /// <summary>
    /// 그룹랭킹 요청
    /// </summary>
    public void ReqGroupRanking()
    {
        base.OnComponent();

        RankingManager.Inst.ResetGroupRanking();

        Packet pac = new Packet();

        pac.Refresh();
        pac.Type = 402;
        pac.Write(NetworkManager.Network_Key);
        // Kind 6 is answered through case 6 of RecvLadder.
        pac.Write((byte)6);
        pac.Send();
    }

    /// <summary>
    /// 레벨 랭킹 요청
    /// </summary>
    public void ReqLevelRanking()
    {
        base.OnComponent();

        RankingManager.Inst.ResetLevelRanking();

        Packet pac = new Packet();

        pac.Refresh();
        pac.Type = 400;
        pac.Write(NetworkManager.Network_Key);
        // Kind 1 comes back through case 1 of RecvRank as level entries.
        pac.Write((byte)1);       
        pac.Send();
    }

    /// <summary>
    /// IQ 랭킹 요청
    /// </summary>
    public void ReqIQRanking()
    {
        base.OnComponent();

        RankingManager.Inst.ResetIQRanking();

        Packet pac = new Packet();

        pac.Refresh();
        pac.Type = 400;
        pac.Write(NetworkManager.Network_Key);
        // Kind 4 comes back through case 4 of RecvRank as IQ entries.
        pac.Write((byte)4);
        pac.Send();
    }

    /// <summary>
    /// 가문 랭킹 요청
    /// </summary>
    public void ReqFamRanking()
    {
        base.OnComponent();

        RankingManager.Inst.ResetFamRanking();

        Packet pac = new Packet();

        pac.Refresh();
        pac.Type = 400;
        pac.Write(NetworkManager.Network_Key);
        // Kind 2 comes back through case 2 of RecvRank as family entries.
        pac.Write((byte)2);
        pac.Send();
    }

    /// <summary>
    /// 커플 랭킹 요청
    /// </summary>
    public void ReqCoupleRanking()
    {
        base.OnComponent();

        RankingManager.Inst.ResetCoupleRanking();

        Packet pac = new Packet();

        pac.Refresh();
        pac.Type = 400;
        pac.Write(NetworkManager.Network_Key);
        // Kind 3 comes back through case 3 of RecvRank as couple entries.
        pac.Write((byte)3);
        pac.Send();
    }

    private void RecvRank(Packet _pac)
    {
        // Both bytes are read before the switch; result 2 shows an error popup and reports Failure
        // for every kind.
        int packetType = _pac.ReadAsUInt08();
        int result = _pac.ReadAsUInt08();
        if(result == 2)
        {
            UIManager.Inst.Popup_Message(TextEnum.Ranking_Error_RecvError);
            Failure();
            return;
        }

        // Kinds other than 1 to 4 are read no further and fire neither Success nor Failure.
        switch (packetType)
        {
            case 1:
                // Counts are single bytes, so one reply holds at most 255 entries. A zero count
                // sorts the already emptied list and reports Success at once; otherwise entries
                // are appended in the order received.
                int arrayCount = (int)_pac.ReadAsUInt08();
                if(arrayCount == 0)
                {
                    RankingManager.Inst.SortLevelRanking();
                    Success();
                    break;
                }
                for (int i = 0; i < arrayCount; ++i)
                {
                    // Entry layout: current rank, previous rank, level, gender byte, UID,
                    // 60-length nickname, ladder score.
                    LevelRankingInfo data = new LevelRankingInfo();
                    data.NowRank = (int)_pac.ReadAsUInt32();
                    data.PreRank = (int)_pac.ReadAsUInt32();
                    data.Level = (int)_pac.ReadAsUInt32();
                    data.Gender = (GENDER)_pac.ReadAsUInt08();
                    data.UID = _pac.ReadAsUInt32();
                    data.NickName = _pac.ReadAsString(60);
                    data.LadderScore = (int)_pac.ReadAsUInt32();
                   
                    RankingManager.Inst.AddLevelRanking(data);
                }
                break;
            case 2:
                int famArrayCount = (int)_pac.ReadAsUInt08();
                if(famArrayCount == 0)
                {
                    RankingManager.Inst.SortFamRanking();
                    Success();
                    break;
                }

                for (int i = 0; i < famArrayCount; ++i)
                {
                    // Family entry layout: current rank, previous rank, family level, UID,
                    // 60-length family name, family points, master UID.
                    FamRankingInfo data = new FamRankingInfo();
                    data.NowRank = (int)_pac.ReadAsUInt32();
                    data.PreRank = (int)_pac.ReadAsUInt32();
                    data.FamLevel = (int)_pac.ReadAsUInt32();
                    data.UID = _pac.ReadAsUInt32();
                    data.FamName = _pac.ReadAsString(60);
                    data.FamPoint = (int)_pac.ReadAsUInt32();
                    data.MasterUID = _pac.ReadAsUInt32();
                    RankingManager.Inst.AddFamRanking(data);
                }
                break;
            case 3:
                int coupleArrayCount = (int)_pac.ReadAsUInt08();
                if(coupleArrayCount == 0)
                {
                    RankingManager.Inst.SortCoupleRanking();
                    Success();
                    break;
                }
                for(int i = 0; i < coupleArrayCount; ++i)
                {
                    // Couple entries keep the unsigned values as read and hold both partners, each
                    // given as UID, gender byte and 60-length name.
                    CoupleRankingInfo data = new CoupleRankingInfo();
                    data.CurrentRank = _pac.ReadAsUInt32();
                    data.PrevRank = _pac.ReadAsUInt32();
                    data.CoupleUID = _pac.ReadAsUInt32();
                    data.CoupleLevel = _pac.ReadAsUInt32();
                    data.CouplePoint = _pac.ReadAsUInt32();
                    data.User1UID = _pac.ReadAsUInt32();
                    data.User1Gender = _pac.ReadAsUInt08();
                    data.User1Name = _pac.ReadAsString(60);
                    data.User2UID = _pac.ReadAsUInt32();
                    data.User2Gender = _pac.ReadAsUInt08();
                    data.User2Name = _pac.ReadAsString(60);
                    RankingManager.Inst.AddCoupleRanking(data);
                }
                break;
            case 4:
                int iqArrayCount = (int)_pac.ReadAsUInt08();
                if(iqArrayCount == 0)
                {
                    RankingManager.Inst.SortIQRanking();
                    Success();
                    break;
                }

                for (int i = 0; i < iqArrayCount; ++i)
                {
                    // IQ entry layout: current rank, previous rank, gender byte, UID, 60-length
                    // nickname, IQ value.
                    IQRankingInfo data = new IQRankingInfo();
                    data.NowRank = (int)_pac.ReadAsUInt32();
                    data.PreRank = (int)_pac.ReadAsUInt32();
                    data.Gender = (GENDER)_pac.ReadAsUInt08();
                    data.UID = _pac.ReadAsUInt32();
                    data.NickName = _pac.ReadAsString(60);
                    data.IQ = (int)_pac.ReadAsUInt32();
                    RankingManager.Inst.AddIQRanking(data);
                }
                break;
        }
    }

    /// <summary>
    /// Ladder replies have no result byte. After the kind come a grade and a group shared by every
    /// entry, then a one-byte user count; each user record takes those two shared values.
    /// </summary>
    private void RecvLadder(Packet _pac)
    {
        int packetType = _pac.ReadAsUInt08();
        // Kinds other than 6 and 7 are ignored without Success or Failure.
        switch (packetType)
        {
            case 6:
                int groupLadderGrade = (int)_pac.ReadAsUInt32();
                int groupLadderGroup = (int)_pac.ReadAsUInt32();
                int groupCount = (int)_pac.ReadAsUInt08();

                for (int i = 0; i < groupCount; ++i)
                {
                    LadderUserInfo info = new LadderUserInfo();
                    info.LadderGrade = groupLadderGrade;
                    info.LadderGroup = groupLadderGroup;
                    info.UID = _pac.ReadAsUInt32();
                    info.Gender = (GENDER)_pac.ReadAsUInt08();
                    info.NickName = _pac.ReadAsString(60);
                    info.LadderScore = (int)_pac.ReadAsUInt32();
                    RankingManager.Inst.AddGroupLadderRanking(info);
                }
                // Both ladder cases sort and report Success once all entries are read, also when
                // the count is zero.
                RankingManager.Inst.SortGroupRanking();
                Success();
                break;
            case 7:
                int topLadderGrade = (int)_pac.ReadAsUInt32();
                int topLadderGroup = (int)_pac.ReadAsUInt32();
                int topCount = (int)_pac.ReadAsUInt08();
                for (int i = 0; i < topCount; ++i)
                {
                    LadderUserInfo info = new LadderUserInfo();
                    info.LadderGrade = topLadderGrade;
                    info.LadderGroup = topLadderGroup;
                    info.UID = _pac.ReadAsUInt32();
                    info.Gender = (GENDER)_pac.ReadAsUInt08();
                    info.NickName = _pac.ReadAsString(60);
                    info.LadderScore = (int)_pac.ReadAsUInt32();
                    RankingManager.Inst.AddTopLadderRanking(info);
                }
                RankingManager.Inst.SortTopRanking();
                Success();
                break;
        }
    }
}
