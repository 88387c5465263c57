/*
 * Join-by-number dialog. Confirm strips non-digits from the label and checks the room through
 * RoomListUI: it must exist, be waiting, pass the fam and mode rules, and be enterable. A secret
 * room then opens the password popup; otherwise a NetScenario_EnterRoom component is asked to
 * enter as player or observer. Most failed checks show a message and close the popup, and the
 * network callbacks close it too. Close also removes the handler that Awake put on the global
 * close hook.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System.Text.RegularExpressions;

public class NumberJoinPopup : Popup_Base
{
    private NetScenario_EnterRoom m_EnterRoom;
    public UILabel m_Label;
    private RoomListUI m_RoomList;

    #region monobehaviour
    private void Awake()
    {
        m_RoomList = FindObjectOfType<RoomListUI>();
        EventHub.Inst.OnClosePopup += Close;
    }
    private void OnClick()
    {
        Close();
    }
    private void Update()
    {
        // Moves the popup to the top layer each frame whenever another UI has taken it.
        int layer = CustomFunction.GetTopLayer();
        if (gameObject.layer != layer)
        {
            CustomFunction.ChangeLayer(gameObject, layer);
        }
    }
    #endregion

    #region function
    public void Confirm()
    {
        // The room list may not have existed at Awake, so it is looked up again; if it is still
        // missing the popup closes.
        if (m_RoomList == null)
        {
            m_RoomList = FindObjectOfType<RoomListUI>();
            if (m_RoomList == null)
            {
                Close();
                return;
            }
        }
        // \D removes every non-digit, so "No. 12" becomes "12".
        string b = Regex.Replace(m_Label.text, @"\D", string.Empty);
        if (b == string.Empty)
        {
            UIManager.Inst.Popup_Message(TextEnum.Popup_Room_InputRoomNumber);
            Close();
            return;
        }
        // int.Parse throws OverflowException for digit strings beyond the int range.
        int roomNum = int.Parse(b);

        if (!m_RoomList.CheckExistRoom(roomNum))
        {
            UIManager.Inst.Popup_Message(TextEnum.Popup_Room_Error_NotIntoRoom);
            Close();
            return;
        }

        if (!m_RoomList.CheckWaitingRoom(roomNum))
        {
            UIManager.Inst.Popup_Message(TextEnum.Popup_Room_NotWaitingRoom);
            Close();
            return;
        }
        // Entry is refused when the room's fam check and the player's IsFam flag are both true.
        if (m_RoomList.CheckFamMode(roomNum) && PlayerInfo.Inst.IsFam)
        {
            UIManager.Inst.Popup_Message(TextEnum.ModeError_NotFam);
            Close();
            return;
        }
        RoomInfo info = m_RoomList.GetRoomInfo(roomNum);
        if(!CustomFunction.IsEnterableMode(info.m_Mode))
        {
            UIManager.Inst.Popup_Message(TextEnum.Error_CannotEnterRoom);
            // Unlike the checks above, this one leaves the popup open.
            return;
        }

        if (info.m_isSecret)
        {
            StartCoroutine(PasswordPopup(roomNum));
            return;
        }

        // The default is PLAYER; OBSERVER is used only when player entry is closed but observer
        // entry is open.
        ENTER_TYPE enterType = ENTER_TYPE.PLAYER;
        if (info.Entryable)
        {
            enterType = ENTER_TYPE.PLAYER;
        }
        else if (info.Entryable_Observer)
        {
            enterType = ENTER_TYPE.OBSERVER;
        }

        if (m_EnterRoom == null)
        {
            // The component is created once on this object and reused by later confirms.
            m_EnterRoom = gameObject.AddComponent<NetScenario_EnterRoom>();
        }
        // These callbacks are added again on every Confirm that gets this far.
        m_EnterRoom.SuccessCallback += Success;
        m_EnterRoom.FailureCallback += Failure;

        m_EnterRoom.SetRoom(roomNum, string.Empty, enterType, true, true, GAMEMODE.NONE);
    }

    /// <summary>
    /// Opens the password popup and waits a frame at a time until UIManager reports it loaded. It
    /// then passes the room number and closes this popup.
    /// </summary>
    private IEnumerator PasswordPopup(int _roomNum)
    {
        UIManager.Inst.PopupUI(UITYPE.POPUP_PASSWORD);
        while (!UIManager.Inst.Loaded(UITYPE.POPUP_PASSWORD))
        {
            yield return null;
        }
        Popup_Password pass = UIManager.Inst.UIObj(UITYPE.POPUP_PASSWORD).GetComponent<Popup_Password>();
        pass.SetRoomNum(_roomNum);
        UIManager.Inst.PopupClose(UITYPE.POPUP_NUMBERJOIN);
    }

    private void Success()
    {
        if (m_EnterRoom == null)
        {
            Destroy(m_EnterRoom.gameObject);
        }
        Close();
    }
    private void Failure()
    {
        Close();
    }
    public void Cancel()
    {
        Close();
    }
    private void Close()
    {
        EventHub.Inst.OnClosePopup -= Close;
        UIManager.Inst.PopupClose(UITYPE.POPUP_NUMBERJOIN);
    }
    #endregion
}
