using UnityEngine;
using System.Text;

/// <summary>
/// The messenger window: the player's friends (online or not), the players asking to be friends and
/// the blocked players, as MSNManager keeps them; buttons open the add-friend and add-block popups
/// (asking back someone who asked makes the two friends).
/// </summary>
public class FriendWindow : Popup_Base
{
    public UILabel m_FriendLabel;
    public UILabel m_RequestLabel;
    public UILabel m_BlockLabel;
    public UIButton m_AddFriendButton;
    public UIButton m_AddBlockButton;
    public UIButton m_CloseButton;

    void Awake()
    {
        m_AddFriendButton.onClick.Add(new EventDelegate(() => UIManager.Inst.PopupUI(UITYPE.POPUP_ADDFRIEND)));
        m_AddBlockButton.onClick.Add(new EventDelegate(() => UIManager.Inst.PopupUI(UITYPE.POPUP_ADDBLOCK)));
        m_CloseButton.onClick.Add(new EventDelegate(Close));
        EventHub.Inst.OnUpdateMSN += Refresh;
    }
    void Start()
    {
        // The lists are asked for again, so what changed while the window was shut shows.
        MSNManager.Inst.ClearConnection();
        MSNManager.Inst.ReloadBlcok();
        Refresh();
    }
    void Update()
    {
        if (MSNManager.Inst.UpdateFriend || MSNManager.Inst.UpdateBlock)
        {
            MSNManager.Inst.UpdateFriend = false;
            MSNManager.Inst.UpdateBlock = false;
            Refresh();
        }
    }
    void OnDestroy()
    {
        if (EventHub.Inst != null)
            EventHub.Inst.OnUpdateMSN -= Refresh;
    }

    private void Refresh()
    {
        StringBuilder friends = new StringBuilder();
        foreach (MSNInfo info in MSNManager.Inst.Friends)
            friends.AppendLine(info.IsLogin ? string.Format("{0} (online)", info.Name) : info.Name);
        StringBuilder requests = new StringBuilder();
        foreach (MSNInfo info in MSNManager.Inst.Requests)
        {
            if (!MSNManager.Inst.CheckIsFriend(info.Name))
                requests.AppendLine(info.Name);
        }
        StringBuilder blocks = new StringBuilder();
        foreach (MSNInfo info in MSNManager.Inst.Blocks)
            blocks.AppendLine(info.Name);
        m_FriendLabel.text = friends.ToString().TrimEnd();
        m_RequestLabel.text = requests.ToString().TrimEnd();
        m_BlockLabel.text = blocks.ToString().TrimEnd();
    }

    public void Close()
    {
        UIManager.Inst.PopupClose(UITYPE.FRIEND_WINDOW);
    }
}
