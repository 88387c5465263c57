/// <summary>
/// Makes the new account's character (CS_REQ_CREATECHARACTER): network key, gender (2 male, 3 female),
/// nickname. The answer's result: 1 made, followed by the nickname and gender the server keeps; 2 failed,
/// 3 the account has a character, 4 the nickname is taken, 5 unfit, 6 forbidden. A refusal is shown in the
/// game's popup and handed to FailureCallbackResult.
/// </summary>
public class NetComponent_CreateCharacter : EventComponent_SuccessOrFailure
{
    GENDER m_Gender;
    string m_NickName;

    public NetComponent_CreateCharacter()
    {
        m_ExistPacket = true;
        m_PacketListner.AddPacketProc(PacketType.SC_ANS_CREATECHARACTER, RecvCreateCharacter);
    }

    public void SetCharacter(GENDER _gender, string _nickName)
    {
        m_Gender = _gender;
        m_NickName = _nickName;
    }

    protected override void OnComponent()
    {
        base.OnComponent();

        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (ushort)PacketType.CS_REQ_CREATECHARACTER;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)m_Gender);
        pac.Write(m_NickName, 60);
        pac.Send();
    }

    void RecvCreateCharacter(Packet _pac)
    {
        int result = _pac.ReadAsUInt08();
        switch (result)
        {
            case 1:
                PlayerInfo.Inst.NickName = _pac.ReadAsString(60);
                PlayerInfo.Inst.Gender = (GENDER)_pac.ReadAsUInt08();
                Success();
                return;
            case 3:
                UIManager.Inst.Popup_Message(TextEnum.CreateCharacter_Error_CreatedCharacter);
                break;
            case 4:
                UIManager.Inst.Popup_Message(TextEnum.CreateCharacter_Error_Duplication);
                break;
            case 5:
                UIManager.Inst.Popup_Message(TextEnum.CreateCharacter_Error_UnfitForUseName);
                break;
            case 6:
                UIManager.Inst.Popup_Message(TextEnum.CreateCharacter_Error_ProhibitionName);
                break;
            default:
                UIManager.Inst.Popup_Message(TextEnum.UnKnown_Error);
                break;
        }
        Failure(result);
    }
}
