/*
 * Sends title-mode requests and routes their answers. ReqTitleID, Vote and ReqVoteResult each send
 * a CS_REQ_GAMEMODE packet that carries the network key, the current game mode and a sub-code of
 * 1, 3 or 4. RecvTitleData dispatches SC_ANS_GAMEMODE answers on the same sub-codes. Title IDs are
 * stored in m_TitleID, while vote and winner answers are forwarded to the manager given by
 * SetManager, so SetManager must be called before vote answers arrive or m_Manager is still null.
 */
using UnityEngine;

public class NetComponent_IngameTitleMode : EventComponent_OneWay
{
    protected GAMEMODE m_gameMode;
    private Ingame_TitleModeManager m_Manager;
    public int m_TitleID;
    protected int m_mission = 1;

    public NetComponent_IngameTitleMode()
        : base()
    {
        m_PacketListner.AddPacketProc(PacketType.SC_ANS_GAMEMODE, RecvTitleData);

        // The mode is captured once at construction, and RecvTitleData ignores answers for any
        // other mode.
        m_gameMode = SceneManager.GameMode;
    }

    /// <summary>
    /// 제목 번호 받아오기
    /// </summary>
    public void ReqTitleID()
    {
        SendTitleID();
    }

    public void Vote(uint _uid)
    {
        // Observers never send a vote.
        if (PlayerInfo.Inst.IsObserver == true)
            return;

        SendVote(_uid);
    }

    public void ReqVoteResult()
    {
        SendVoteResult();
    }

    public void SetManager(Ingame_TitleModeManager _manager)
    {
        m_Manager = _manager;
    }


    void SendTitleID()
    {
        base.OnComponent();

        Packet send = new Packet();
        send.Refresh();
        send.Type = (int)PacketType.CS_REQ_GAMEMODE;

        send.Write(NetworkManager.Network_Key);
        send.Write((ushort)m_gameMode);
        send.Write((byte)1);

        send.Send();
    }

    void SendVote(uint _uid)
    {
        base.OnComponent();

        Packet send = new Packet();
        send.Refresh();
        send.Type = (int)PacketType.CS_REQ_GAMEMODE;

        send.Write(NetworkManager.Network_Key);
        send.Write((ushort)m_gameMode);
        send.Write((byte)3);
        send.Write(_uid);

        send.Send();
    }


    void SendVoteResult()
    {
        base.OnComponent();

        Packet send = new Packet();
        send.Refresh();
        send.Type = (int)PacketType.CS_REQ_GAMEMODE;

        send.Write(NetworkManager.Network_Key);
        send.Write((ushort)m_gameMode);
        send.Write((byte)4);

        send.Send();
    }


    void RecvTitleID(Packet _pac)
    {
        m_TitleID = (int)_pac.ReadAsUInt32();
    }

    void RecvVote(Packet _pac)
    {
        uint round = _pac.ReadAsUInt32();
        uint voteOfMe = _pac.ReadAsUInt32();

        m_Manager.RecvVote(round, voteOfMe);
    }

    void RecvVoteResult(Packet _pac)
    {
        uint voteOfMe = _pac.ReadAsUInt32();
        m_Manager.RecvWinner(voteOfMe);
    }

    void RecvTitleData(Packet _pac)
    {
        int _gameMode = _pac.ReadAsUInt16();
        // Answers tagged with a different game mode are dropped before the sub-code byte is read.
        if (_gameMode != (int)m_gameMode)
            return;

        int requestMode = _pac.ReadAsUInt08();

        // The sub-codes match the bytes the send methods write, and any other sub-code is ignored
        // without reading further.
        switch (requestMode)
        {
            case 1:
                {
                    RecvTitleID(_pac);
                    break;
                }
            case 3:
                {
                    RecvVote(_pac);
                    break;
                }
            case 4:
                {
                    RecvVoteResult(_pac);
                    break;
                }
        }
    }
}
