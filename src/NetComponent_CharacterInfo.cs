/*
 * Builds and reads the character information packets. Every request starts with the network key
 * and a sub-type byte. Every answer starts with that sub-type and a success byte, where 1 means
 * success. Profile answers are parsed field by field in the server's order, and Next() follows
 * each answer whatever its kind.
 */
using System;

/// <summary>
/// A player's profile (CS_REQ_CHARACTERINFORMATION, a sub-type byte first): asks for it
/// (EventHub.RecvCharInfo, an empty name when it could not be had), changes the player's own
/// introduction (EventHub.SuccessSquence_Popup) and profile decoration (deletageChangeProfileItem).
/// </summary>
public class NetComponent_CharacterInfo : EventComponent_OneWay
{
	const byte INFO = 1;
	const byte INTRODUCE = 2;
	const byte PROFILE_ITEM = 4;

	public Action deletageChangeProfileItem;

	public NetComponent_CharacterInfo()
	{
		m_PacketListner.AddPacketProc(PacketType.SC_ANS_CHARACTERINFORMATION, RecvCharacterInfo);
	}

	public void ReqInfo(uint _uid)
	{
		Packet pac = Begin(INFO);
		pac.Write(_uid);
		pac.Send();
	}

	public void ChangeIntroduce(string _introduce)
	{
		Packet pac = Begin(INTRODUCE);
		// _introduce must not be null. The length counts characters, and ReadInfo reads the
		// introduction as twice that many bytes, so 10 characters come back as 20 bytes.
		pac.Write((ushort)_introduce.Length);
		pac.Write(_introduce);
		pac.Send();
	}

	public void SendChangeProfileItem(uint _skin, uint _pose, uint _background)
	{
		Packet pac = Begin(PROFILE_ITEM);
		pac.Write(_skin);
		pac.Write(_pose);
		pac.Write(_background);
		pac.Send();
	}

	Packet Begin(byte _type)
	{
		// Runs the component before each packet is built, for every request kind.
		OnComponent();

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (ushort)PacketType.CS_REQ_CHARACTERINFORMATION;
		pac.Write(NetworkManager.Network_Key);
		pac.Write(_type);
		return pac;
	}

	void RecvCharacterInfo(Packet _pac)
	{
		byte type = _pac.ReadAsUInt08();
		bool isSuccess = _pac.ReadAsUInt08() == 1;
		switch (type)
		{
			case INFO:
				// A failed lookup still raises RecvCharInfo, with a default CharacterInfomation
				// instead of parsed data.
				EventHub.RecvCharInfo(isSuccess ? ReadInfo(_pac) : new CharacterInfomation());
				break;
			case INTRODUCE:
				EventHub.SuccessSquence_Popup(isSuccess);
				break;
			case PROFILE_ITEM:
				if (isSuccess && deletageChangeProfileItem != null)
					deletageChangeProfileItem();
				break;
		}
		Next();
	}

	static CharacterInfomation ReadInfo(Packet _pac)
	{
		CharacterInfomation info = new CharacterInfomation();
		info.UID = _pac.ReadAsUInt32();
		info.Name = _pac.ReadAsString(60);
		info.Level = _pac.ReadAsInt32();
		info.Exp = _pac.ReadAsInt32();
		info.FamUID = _pac.ReadAsUInt32();
		info.FamName = _pac.ReadAsString(60);
		info.LadderRank = _pac.ReadAsInt32();
		info.CurrentIQ = _pac.ReadAsInt32();
		int length = _pac.ReadAsUInt16();
		info.Introduce = _pac.ReadAsString(length * 2);
		info.CreationDate = _pac.ReadAsString(60);

		// The figure arrives as an ID and is looked up in the item table.
		info.Char.m_Figure = ItemManager.Item.GetFigureInfo((int)_pac.ReadAsUInt32());
		info.Char.m_Hair = _pac.ReadAsInt32();
		info.Char.m_Face = _pac.ReadAsInt32();
		info.Char.m_Tunic = _pac.ReadAsInt32();
		info.Char.m_Pants = _pac.ReadAsInt32();
		info.Char.m_Shoes = _pac.ReadAsInt32();
		info.Char.m_Set = _pac.ReadAsInt32();
		// The accessory count is one byte, so at most 255 accessories follow; each Int32 is given
		// to AddAcc in turn.
		int count = _pac.ReadAsUInt08();
		for (int i = 0; i < count; i++)
			info.Char.AddAcc = _pac.ReadAsInt32();

		info.Skin = _pac.ReadAsUInt32();
		info.Pose = _pac.ReadAsUInt32();
		info.Background = _pac.ReadAsUInt32();
		return info;
	}
}
