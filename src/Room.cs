/*
 * Drives one row of a lobby room list. Awake caches child widgets by name, and SetInfo stores a
 * RoomInfo and repaints the row from it. OnClick reads the same stored info to decide whether and
 * how the player may enter, so SetInfo must run before the row can be clicked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Room : MonoBehaviour{

    UISprite m_Base;
    /// <summary>
    /// Holds one sprite per child of the User node, in child order, and Setting indexes it by slot
    /// number.
    /// </summary>
    UISprite[] m_User;
    RoomListModeTexture    m_Mode;
    UISprite m_WaitingRoom;
    UISprite m_State;
    UILabel m_RoomName;

    GameObject  m_Lock;

    public  RoomInfo        m_Info;

    void Awake() {
        Transform obj = transform;

        m_RoomName = obj.FindChild("RoomLabel").GetComponent<UILabel>();
        m_Base = obj.FindChild("Base").GetComponent<UISprite>();
        m_Mode = obj.FindChild("Mode").GetComponent<RoomListModeTexture>();
        m_WaitingRoom = obj.FindChild("WatingRoom").GetComponent<UISprite>();
        m_State = obj.FindChild("State").GetComponent<UISprite>();
        m_Lock = obj.FindChild("Lock").gameObject;

        // The slot array is sized from the User node's child count, so the prefab decides how many
        // slots exist.
        Transform   obj2 = obj.FindChild("User");
        m_User = new UISprite[obj2.childCount];
        for (int i = 0; i < obj2.childCount; ++i) {
            m_User[i] = obj2.GetChild(i).GetComponent<UISprite>();
        }
    }


    public void SetInfo(RoomInfo _Info) {
        m_Info = _Info;
        Setting();
        SetWRSprite(_Info.m_WRType);
    }

    /// <summary>
    /// default WR 으로 설정합니다
    /// </summary>
    void SetWRSprite()
    {
        WR_INFO DefaultWR_Info = StageLoader.Inst.GetWRInfo();
        m_WaitingRoom.spriteName = DefaultWR_Info.WatingRoomSpriteName;
    }

    void SetWRSprite(uint _id)
    {
        WR_INFO wrinfo = StageLoader.Inst.GetWRInfo(_id);
        m_WaitingRoom.spriteName = wrinfo.WatingRoomSpriteName;
    }

    void Setting() {

        m_RoomName.text = string.Format("{0}. {1}",m_Info.m_RoomID,m_Info.m_RoomName);
		// Reads six slot states and six user sprites, so both the User node and m_SlotState need
		// at least six entries; a closed slot is hidden only by alpha 0 and keeps its previous
		// sprite name.
		for (int i = 0 ; i < 6 ; ++i)
		{
			switch (m_Info.m_SlotState[i])
			{
			case SlotState.Male:
				m_User[i].spriteName = "lobby_slot_gender_male";
				m_User[i].alpha = 1.0f;
				break;
			case SlotState.Female:
				m_User[i].spriteName = "lobby_slot_gender_female";
				m_User[i].alpha = 1.0f;
				break;
			case SlotState.Open:
				m_User[i].spriteName = "lobby_slot_gender_none";
				m_User[i].alpha = 1.0f;
				break;
			case SlotState.Close:
				m_User[i].alpha = 0.0f;
				break;
            default:
                m_User[i].spriteName = "lobby_slot_gender_none";
                m_User[i].alpha = 1.0f;
                break;
			}
		}

        // A waiting room gets the VIP base when m_WRType is nonzero and the plain waiting base
        // otherwise, while a room in play gets the playing base and status.
        if (m_Info.m_isWait) {
            if (m_Info.m_WRType != 0)
            {
                m_Base.spriteName = "lobby_slot_base_vip";
            }
            else
            {
                m_Base.spriteName = "lobby_slot_base_wait";
            }

            m_State.spriteName = "lobby_slot_status_waiting";
        }
        else {
            m_Base.spriteName = "lobby_slot_base_playing";
            m_State.spriteName = "lobby_slot_status_playing";
        }

        // Runs after the base is chosen, so on the Quiz server lobby_slot_base_wait becomes
        // lobby_slot_base_wait_quiz.
        if (Server.Inst.currentServer == ServerType.Quiz)
        {
            m_Base.spriteName = m_Base.spriteName + "_quiz";
        }

		NGUITools.SetActive(m_Lock, m_Info.m_isSecret);

        m_Mode.SetMode(m_Info.m_Mode);
    }

    void OnClick() {
        // Rooms already playing ignore clicks entirely.
        if (m_Info.m_isWait == false) {
            return;    
        }

        // The checks run in order, so room-punching rooms skip the fam and password checks, and a
        // non-fam player gets the mode error before any password popup for a fam-mode room.
        if (m_Info.m_Mode == GAMEMODE.ROOM_PUNCHING) {
            StartCoroutine(Co_RoomPunching());
        }
        else if (CustomFunction.CheckFamMode(m_Info.m_Mode)&& !PlayerInfo.Inst.IsFam)
        {
            UIManager.Inst.Popup_Message(TextEnum.ModeError_NotFam);
            return ;
        }
        else if (m_Info.m_isSecret) {
            StartCoroutine(InputPassword());
        }
        else if(m_Info.Entryable)
        {
            // Entry as a player is tried before entry as an observer, and if neither flag is set
            // the room is reported as full.
            NetScenario_EnterRoom s_Enter = this.gameObject.AddComponent<NetScenario_EnterRoom>();
            s_Enter.SetRoom(m_Info.m_RoomID, "", ENTER_TYPE.PLAYER, true, true, GAMEMODE.NONE);
        }
        else if (m_Info.Entryable_Observer)
        {
            NetScenario_EnterRoom s_Enter = this.gameObject.AddComponent<NetScenario_EnterRoom>();
            s_Enter.SetRoom(m_Info.m_RoomID, "", ENTER_TYPE.OBSERVER, true, true, GAMEMODE.NONE);
        }
        else
        {
            UIManager.Inst.Popup_Message(TextEnum.Popup_Room_Error_Full);
        }
    }

    IEnumerator InputPassword() {
        // Touch is off while the popup loads, and the loop yields one frame at a time until
        // UIManager reports it loaded, then passes the room id and turns touch back on.
        TouchCtrl.setTouchUI(false);
        UIManager.Inst.PopupUI(UITYPE.POPUP_PASSWORD);
        while (!UIManager.Inst.Loaded(UITYPE.POPUP_PASSWORD)) {
            yield return null;
        }
        UIManager.Inst.UIObj(UITYPE.POPUP_PASSWORD).GetComponent<Popup_Password>().SetRoomNum(m_Info.m_RoomID);
        TouchCtrl.setTouchUI(true);

    }

    /// <summary>
    /// Follows the same load-and-wait pattern as InputPassword, but saves the room id with
    /// PlayerPrefsManager instead of passing it to the popup.
    /// </summary>
    IEnumerator Co_RoomPunching()
    {
        PlayerPrefsManager.SetRoomNumber(m_Info.m_RoomID);
        TouchCtrl.setTouchUI(false);
        UIManager.Inst.PopupUI(UITYPE.ROOM_PUNCHING_GUEST);
        while (!UIManager.Inst.Loaded(UITYPE.ROOM_PUNCHING_GUEST))
        {
            yield return null;
        }
        TouchCtrl.setTouchUI(true);
    }
}
