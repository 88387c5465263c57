/*
 * Sends every couple request through Send, which writes the network key, the kind byte and then
 * the request's own fields; Recv reads every answer. An answer starts with its kind, and all but
 * proposal notices then carry a result byte, where 1 means success. Failures go to CoupleManager,
 * a failure popup and Failure. Successes pass their data on, fetch the player's couple data again
 * where it changed, then show a success popup and call Success. WaitingInventory links
 * ReqCoupleInventory to its answer.
 */
using System.Collections.Generic;

/// <summary>
/// Couple requests (CS_REQ_COUPLE) and their answers (SC_ANS_COUPLE); the first byte of both is
/// the kind of request (COUPLE_REQ). Answers go to CoupleManager and, for talk entries, to
/// EventHub.
/// </summary>
public class NetComponent_Couple : EventComponent_SuccessOrFailure
{
    /// <summary> Kinds of couple request, the first byte of the packet. </summary>
    public enum COUPLE_REQ : byte
    {
        PROPOSE = 1,            // uid: ask a player to be a couple
        PROPOSE_NOTIFY = 2,     // (server) uid, name: someone asks the player
        ANSWER = 3,             // uid, yes: answer to a proposal
        COUPLE_DATA = 4,        // uid: couple of that player
        INVENTORY = 5,          // couple items owned
        READ_GUESTBOOK = 6,     // couple uid, from talk uid
        WRITE_GUESTBOOK = 7,    // couple uid, text
        DELETE_GUESTBOOK = 8,   // talk uid
        READ_LOVETALK = 9,      // couple uid, from talk uid
        WRITE_LOVETALK = 10,    // couple uid, text
        DELETE_LOVETALK = 11,   // talk uid
        CHANGE_DATA = 12,       // introduce, pose, bg, skin, flower
        BREAKUP_SUGGEST = 13,   // ask the partner to break up
        BREAKUP_NOW = 14,       // break up at once (item)
        CHAT = 15,              // text to the partner
    }

    /// <summary> The couple items asked for have not arrived yet. </summary>
    public bool WaitingInventory { get; private set; }

    /// <summary>
    /// Fixed byte sizes for name and date fields (NAME) and long texts (TEXT), used both when
    /// writing and when reading strings.
    /// </summary>
    private const int NAME = 60;
    private const int TEXT = 400;

    public NetComponent_Couple()
    {
        m_PacketListner.AddPacketProc(PacketType.SC_ANS_COUPLE, new PacketListener.PacketProcedure(Recv));
    }

    #region requests
    /// <summary>
    /// Each request's lambda writes its fields after the kind byte; the order written here is the
    /// wire order.
    /// </summary>
    public void ReqCouple(uint _uid) { Send(COUPLE_REQ.PROPOSE, p => p.Write(_uid)); }
    public void AnswerCouple(uint _uid, bool _isYes) { Send(COUPLE_REQ.ANSWER, p => { p.Write(_uid); p.Write(_isYes); }); }
    public void ReqCoupleData(uint _uid) { Send(COUPLE_REQ.COUPLE_DATA, p => p.Write(_uid)); }
    public void ReqCoupleInventory()
    {
        // Set before sending, so a caller checking right after sees the wait; Recv clears it.
        WaitingInventory = true;
        Send(COUPLE_REQ.INVENTORY, null);
    }
    public void ReadGuestBook(uint _coupleUID, ulong _fromUID) { Send(COUPLE_REQ.READ_GUESTBOOK, p => { p.Write(_coupleUID); p.Write(_fromUID); }); }
    public void WriteGuestBook(uint _coupleUID, string _text) { Send(COUPLE_REQ.WRITE_GUESTBOOK, p => { p.Write(_coupleUID); p.Write(_text, TEXT); }); }
    public void DeleteGuestBook(ulong _talkUID) { Send(COUPLE_REQ.DELETE_GUESTBOOK, p => p.Write(_talkUID)); }
    public void ReadLoveTalk(uint _coupleUID, ulong _fromUID) { Send(COUPLE_REQ.READ_LOVETALK, p => { p.Write(_coupleUID); p.Write(_fromUID); }); }
    public void WriteLoveTalk(uint _coupleUID, string _text) { Send(COUPLE_REQ.WRITE_LOVETALK, p => { p.Write(_coupleUID); p.Write(_text, TEXT); }); }
    public void DeleteLoveTalk(ulong _talkUID) { Send(COUPLE_REQ.DELETE_LOVETALK, p => p.Write(_talkUID)); }
    public void ChangeCoupleData(string _introduce, uint _pose, uint _bg, uint _skin, uint _flower)
    {
        Send(COUPLE_REQ.CHANGE_DATA, p => { p.Write(_introduce, TEXT); p.Write(_pose); p.Write(_bg); p.Write(_skin); p.Write(_flower); });
    }
    public void ReqBreakup() { Send(COUPLE_REQ.BREAKUP_SUGGEST, null); }
    public void ReqBreakupNow() { Send(COUPLE_REQ.BREAKUP_NOW, null); }
    public void SendCoupleChat(string _text) { Send(COUPLE_REQ.CHAT, p => p.Write(_text, TEXT)); }

    /// <summary>
    /// Calls OnComponent before building the packet, so every request runs the component first.
    /// </summary>
    private void Send(COUPLE_REQ _kind, System.Action<Packet> _body)
    {
        OnComponent();
        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (int)PacketType.CS_REQ_COUPLE;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)_kind);
        // A null body sends only the key and the kind, as the inventory and breakup requests do.
        if (_body != null)
            _body(pac);
        pac.Send();
    }
    #endregion

    #region answers
    private void Recv(Packet _pac)
    {
        COUPLE_REQ kind = (COUPLE_REQ)_pac.ReadAsUInt08();
        // A proposal notice is pushed by the server; it has no result byte and never reaches
        // Success or Failure.
        if (kind == COUPLE_REQ.PROPOSE_NOTIFY)
        {
            uint uid = _pac.ReadAsUInt32();
            EventHub.RevCouple(uid, _pac.ReadAsString(NAME));
            return;
        }
        byte result = _pac.ReadAsUInt08();
        // Cleared before the result check, so a failed inventory answer also ends the wait.
        if (kind == COUPLE_REQ.INVENTORY)
            WaitingInventory = false;
        if (result != 1)
        {
            CoupleManager.Inst.RecvFailure(kind, result);
            EventHub.SuccessSquence_Popup(false);
            Failure(result);
            return;
        }
        switch (kind)
        {
            case COUPLE_REQ.COUPLE_DATA:
                // A false flag carries no data, and CoupleManager then gets null.
                CoupleManager.Inst.RecvCoupleData(_pac.ReadAsBoolean() ? ReadCoupleData(_pac) : null);
                break;
            case COUPLE_REQ.INVENTORY:
                {
                    // The count is one byte, so one answer carries at most 255 items.
                    int count = _pac.ReadAsUInt08();
                    List<int> items = new List<int>();
                    for (int i = 0; i < count; i++)
                        items.Add((int)_pac.ReadAsUInt32());
                    CoupleManager.Inst.RecvInventory(items);
                }
                break;
            case COUPLE_REQ.READ_GUESTBOOK:
            case COUPLE_REQ.READ_LOVETALK:
                {
                    TALK_TYPE type = kind == COUPLE_REQ.READ_GUESTBOOK ? TALK_TYPE.COUPLE_GUEST_BOOK : TALK_TYPE.COUPLE_TALK;
                    // Each entry is a fixed-size record with no type of its own; the talk type
                    // comes from which read was asked.
                    int count = _pac.ReadAsUInt08();
                    for (int i = 0; i < count; i++)
                    {
                        TalkInfo info = new TalkInfo();
                        info.Type = type;
                        info.TalkUID = _pac.ReadAsUInt64();
                        info.GuestBook_User_UID = _pac.ReadAsUInt32();
                        info.Writer_UID = _pac.ReadAsUInt32();
                        info.Writer_Name = _pac.ReadAsString(NAME);
                        info.Day = _pac.ReadAsString(NAME);
                        info.Talk = _pac.ReadAsString(TEXT);
                        // Both couple lists hear every couple post and keep their own type's (TalkSorting_Couple).
                        EventHub.AddCoupleTalk(info);
                    }
                }
                break;
            case COUPLE_REQ.DELETE_GUESTBOOK:
            case COUPLE_REQ.DELETE_LOVETALK:
                // Both delete kinds answer with the talk UID alone.
                EventHub.RemoveCoupleTalk(_pac.ReadAsUInt64());
                break;
            case COUPLE_REQ.ANSWER:
                {
                    // The answer carries the couple's UID; the player's own couple data is then
                    // asked for again.
                    uint coupleUID = _pac.ReadAsUInt32();
                    EventHub.RevIsCouple(PlayerInfo.Inst.m_UID, coupleUID);
                    CoupleManager.Inst.ReqCoupleData(PlayerInfo.Inst.m_UID);
                }
                break;
            case COUPLE_REQ.CHANGE_DATA:
            case COUPLE_REQ.BREAKUP_SUGGEST:
            case COUPLE_REQ.BREAKUP_NOW:
                // These requests change the couple, so the player's own couple data is fetched
                // again.
                CoupleManager.Inst.ReqCoupleData(PlayerInfo.Inst.m_UID);
                break;
        }
        // Every successful kind ends here, reads and chat included, so each one shows the success
        // popup.
        EventHub.SuccessSquence_Popup(true);
        Success();
    }

    /// <summary>
    /// Field order must match the server's exactly. Each figure arrives as a TEXT-sized string that
    /// CustomFunction.GetFigure parses.
    /// </summary>
    private CoupleData ReadCoupleData(Packet _pac)
    {
        CoupleData data = new CoupleData();
        data.CoupleUID = _pac.ReadAsUInt32();
        data.SenderUID = _pac.ReadAsUInt32();
        data.SenderName = _pac.ReadAsString(NAME);
        data.SenderGender = _pac.ReadAsUInt08();
        data.SenderFigure = CustomFunction.GetFigure(_pac.ReadAsString(TEXT));
        data.SenderContribute = _pac.ReadAsUInt32();
        data.RecieverUID = _pac.ReadAsUInt32();
        data.ReceiverName = _pac.ReadAsString(NAME);
        data.ReceiverGender = _pac.ReadAsUInt08();
        data.ReceiverFigure = CustomFunction.GetFigure(_pac.ReadAsString(TEXT));
        data.ReceiverContribute = _pac.ReadAsUInt32();
        data.CoupleLevel = (int)_pac.ReadAsUInt32();
        data.CoupleLoveMeter = _pac.ReadAsUInt32();
        data.CoupleElapsedDay = (int)_pac.ReadAsUInt32();
        data.CoupleDay = _pac.ReadAsString(NAME);
        data.IntroduceContext = _pac.ReadAsString(TEXT);
        data.Flower = _pac.ReadAsUInt32();
        data.Pose = _pac.ReadAsUInt32();
        data.Skin = _pac.ReadAsUInt32();
        data.Bg = _pac.ReadAsUInt32();
        data.BreakupSuggesterUID = _pac.ReadAsUInt32();
        data.BreakupSuggestDay = _pac.ReadAsString(NAME);
        return data;
    }
    #endregion
}
