using UnityEngine;

/// <summary>
/// One row of the classic score board: a player's name, score and rank. In the zombie mode the
/// row also keeps m_ZombieModeScore, the score the player had while still human: it follows the
/// score until the player turns zombie and then stays where it was.
/// </summary>
public class Score_Classic : MonoBehaviour
{
    public UILabel m_NameLabel;
    public UILabel m_ScoreLabel;
    public UISprite m_RankSprite;
    public GameObject m_PlayerMark;
    public GameObject m_DisconnectObj;

    [HideInInspector] public int m_Slot = -1;
    [HideInInspector] public uint m_ZombieModeScore = 0;
    [HideInInspector] public bool m_isDisconnect = false;

    UserInfo m_UserInfo;
    uint m_Score = 0;
    int m_Rank = 0;
    bool m_isZombie = false;

    void Awake()
    {
        EventHub.Inst.OnZombie += Zombie;
        if (m_DisconnectObj != null)
        {
            NGUITools.SetActive(m_DisconnectObj, false);
        }
    }

    void OnDestroy()
    {
        if (EventHub.Inst != null)
        {
            EventHub.Inst.OnZombie -= Zombie;
        }
    }

    public void SetInfo(UserInfo _info)
    {
        m_UserInfo = _info;
        m_Slot = _info.m_SlotNum;
        if (m_NameLabel != null)
        {
            m_NameLabel.text = _info.NickName;
        }
        if (m_PlayerMark != null)
        {
            NGUITools.SetActive(m_PlayerMark, _info.IsPlayer);
        }
        Score = 0;
        Rank = 1;
    }

    public UserInfo Info { get { return m_UserInfo; } }

    public bool IsPlayer { get { return m_UserInfo != null && m_UserInfo.IsPlayer; } }

    public uint Score
    {
        get { return m_Score; }
        set
        {
            m_Score = value;
            if (!m_isZombie)
            {
                m_ZombieModeScore = value;
            }
            if (m_ScoreLabel != null)
            {
                m_ScoreLabel.text = m_Score.ToString();
            }
        }
    }

    public int Rank
    {
        get { return m_Rank; }
        set
        {
            m_Rank = value;
            if (m_RankSprite != null)
            {
                m_RankSprite.spriteName = "rank_" + m_Rank;
            }
        }
    }

    public void Disconnect()
    {
        m_isDisconnect = true;
        if (m_DisconnectObj != null)
        {
            NGUITools.SetActive(m_DisconnectObj, true);
        }
    }

    void Zombie(int _slot, bool _isZombie)
    {
        if (_slot == m_Slot)
        {
            m_isZombie = _isZombie;
        }
    }
}
