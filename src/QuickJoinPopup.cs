using UnityEngine;

/// <summary>
/// The lobby's quick join: a mode chosen here enters the first waiting room of that mode with a free
/// seat, or creates one (RoomListUI.EnterQuick_Mode).
/// </summary>
public class QuickJoinPopup : Popup_Base
{
    public void Join(GAMEMODE _mode)
    {
        RoomListUI roomList = FindObjectOfType<RoomListUI>();
        Close();
        if (roomList != null)
            roomList.EnterQuick_Mode(_mode);
    }

    public void Cancel()
    {
        Close();
    }

    private void Close()
    {
        UIManager.Inst.PopupClose(UITYPE.POPUP_QUICKJOIN);
    }
}
