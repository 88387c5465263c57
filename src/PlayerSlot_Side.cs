using UnityEngine;

/// <summary>
/// One player of the waiting room's side list: name, level, team colour, ready and master marks,
/// connection strength, and the lock of a closed slot. A tap on a filled slot opens the player's
/// tooltip (UserTooltipOpenButton_Slot asks GetUserInfo).
/// </summary>
public class PlayerSlot_Side : MonoBehaviour
{
    public UILabel m_NameLabel;
    public UILabel m_LevelLabel;
    public UISprite m_Base;
    public UISprite m_ReadySprite;
    public UISprite m_MasterSprite;
    public UISprite m_LockSprite;
    public UISprite m_NetSprite;
    public UISprite m_TeamSprite;

    private int m_SlotNumber;
    private UserInfo m_Info;
    private bool m_isLock;
    private GAMEMODE_TEAM m_TeamMode = GAMEMODE_TEAM.INDIVIDUAL;
    private TEAM m_Team = TEAM.NONE;

    public TEAM Team
    {
        get { return m_Team; }
    }
    /// <summary> An open slot nobody sits in. </summary>
    public bool IsUseableSlot
    {
        get { return m_Info == null && !m_isLock; }
    }

    public void SetSlotNumber(int _slot)
    {
        m_SlotNumber = _slot;
    }
    public UserInfo GetUserInfo()
    {
        return m_Info;
    }

    public void SetData(UserInfo _info)
    {
        m_Info = _info;
        m_isLock = false;
        m_LockSprite.alpha = 0f;
        m_NameLabel.text = _info.NickName;
        m_LevelLabel.text = string.Format("Lv. {0}", _info.Level);
        SetTeam(_info.m_Team);
    }
    public void SlotEmpty()
    {
        m_Info = null;
        m_NameLabel.text = string.Empty;
        m_LevelLabel.text = string.Empty;
        m_ReadySprite.alpha = 0f;
        m_MasterSprite.alpha = 0f;
        m_NetSprite.alpha = 0f;
        SetTeam(TEAM.NONE);
    }
    public void SetReadyOn()
    {
        m_ReadySprite.alpha = 1f;
    }
    public void SetReadyOff()
    {
        m_ReadySprite.alpha = 0f;
    }
    /// <summary> The room master is never shown as ready. </summary>
    public void SetMaster()
    {
        m_MasterSprite.alpha = 1f;
        m_ReadySprite.alpha = 0f;
    }
    /// <summary> Shows the slot closed (true) or open. </summary>
    public void Lock(bool _isLock)
    {
        m_isLock = _isLock;
        m_LockSprite.alpha = _isLock ? 1f : 0f;
        if (_isLock)
            SlotEmpty();
    }
    /// <summary> The slot was closed (1) or opened (2) by the master. </summary>
    public void ChangeSlot(int _type)
    {
        if (_type == 1)
            Lock(true);
        else if (_type == 2)
            Lock(false);
    }
    public void SetTeamMode(GAMEMODE_TEAM _mode)
    {
        m_TeamMode = _mode;
        SetTeam(m_Team);
    }
    public void SetTeam(TEAM _team)
    {
        m_Team = _team;
        bool show = m_TeamMode != GAMEMODE_TEAM.INDIVIDUAL && _team != TEAM.NONE;
        m_TeamSprite.alpha = show ? 1f : 0f;
        if (show)
            m_TeamSprite.spriteName = "wait_side_team_" + _team.ToString().ToLower();
    }
    /// <summary> Connection strength 0 (bad) to 3 (good). </summary>
    public void SetNetStrength(int _strength)
    {
        m_NetSprite.alpha = m_Info != null ? 1f : 0f;
        m_NetSprite.spriteName = "wait_side_net_" + Mathf.Clamp(_strength, 0, 3);
    }
    public void SetPos(Vector3 _pos)
    {
        transform.localPosition = _pos;
    }
}
