using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The messenger: friends, friend requests and blocked users, loaded from the game server at the
/// lobby's first entry and kept up to date by NetComponent_MSN's answers and notices.
/// </summary>
public class MSNManager : MonoBehaviour
{
    public static MSNManager Inst;

    private const float ANSWER_WAIT = 10f;

    /// <summary> Set by NetComponent_MSN when a friend or block list has arrived. </summary>
    [HideInInspector]
    public bool UpdateFriend;
    [HideInInspector]
    public bool UpdateBlock;

    private NetComponent_MSN m_Net;
    private Dictionary<uint, MSNInfo> m_Friend = new Dictionary<uint, MSNInfo>();
    private Dictionary<uint, MSNInfo> m_Request = new Dictionary<uint, MSNInfo>();
    private Dictionary<uint, MSNInfo> m_Block = new Dictionary<uint, MSNInfo>();
    private bool m_isInit;

    /// <summary> Both lists have arrived since Init. </summary>
    public bool IsInit
    {
        get { return m_isInit; }
    }

    void Awake()
    {
        Inst = this;
        m_Net = new NetComponent_MSN();
    }
    void OnDestroy()
    {
        if (m_Net != null)
            m_Net.Dispose();
        if (Inst == this)
            Inst = null;
    }

    /// <summary> Asks the server for the friend and block lists; IsInit turns true when both are in. </summary>
    public void Init()
    {
        m_isInit = false;
        StartCoroutine(Co_Init());
    }
    private IEnumerator Co_Init()
    {
        UpdateFriend = false;
        m_Net.ReqUserList();
        float wait = ANSWER_WAIT;
        while (!UpdateFriend && (wait -= Time.deltaTime) > 0f)
            yield return null;
        UpdateBlock = false;
        m_Net.ReqBlockList();
        wait = ANSWER_WAIT;
        while (!UpdateBlock && (wait -= Time.deltaTime) > 0f)
            yield return null;
        // Without an answer the lists stay empty and the lobby goes on.
        if (!UpdateFriend || !UpdateBlock)
            DEBUG.Log("MSNManager : no answer for the friend or block list");
        m_isInit = true;
    }

    #region requests
    public void AddFriend(string _name)
    {
        if (string.IsNullOrEmpty(_name) || _name == PlayerInfo.Inst.NickName)
        {
            UIManager.Inst.Popup_Message(TextEnum.Popup_MSN_Error_AddFriend);
            return;
        }
        m_Net.AddFriend(_name);
    }
    public void AddBlock(string _name)
    {
        if (string.IsNullOrEmpty(_name) || _name == PlayerInfo.Inst.NickName)
            return;
        m_Net.AddBlock(_name);
    }
    /// <summary> Reloads the block list from the server. </summary>
    public void ReloadBlcok()
    {
        UpdateBlock = false;
        m_Net.ReqBlockList();
    }
    /// <summary> Drops the user from the friend and request lists. </summary>
    public void RemoveConnection(uint _uid)
    {
        m_Friend.Remove(_uid);
        m_Request.Remove(_uid);
        EventHub.UpdateMSN();
    }
    /// <summary> Reloads every connection from the server (the friends known online stay so until the list comes). </summary>
    public void ClearConnection()
    {
        m_Request.Clear();
        UpdateFriend = false;
        m_Net.ReqUserList();
    }
    #endregion

    /// <summary> The friends, the players asking to be friends, the blocked players. </summary>
    public IEnumerable<MSNInfo> Friends { get { return m_Friend.Values; } }
    public IEnumerable<MSNInfo> Requests { get { return m_Request.Values; } }
    public IEnumerable<MSNInfo> Blocks { get { return m_Block.Values; } }

    #region checks
    public bool CheckIsFriend(string _name)
    {
        return Find(m_Friend, _name) != null;
    }
    public bool CheckIsLogin(string _name)
    {
        MSNInfo info = Find(m_Friend, _name);
        return info != null && info.IsLogin;
    }
    /// <summary> True when the user is blocked (their chat and mail are hidden). </summary>
    public bool CheckListBlock(string _name)
    {
        return Find(m_Block, _name) != null;
    }
    private static MSNInfo Find(Dictionary<uint, MSNInfo> _list, string _name)
    {
        foreach (MSNInfo info in _list.Values)
        {
            if (info.Name == _name)
                return info;
        }
        return null;
    }
    #endregion

    #region answers of NetComponent_MSN
    public void Net_SetFriendList(Dictionary<uint, MSNInfo> _list)
    {
        foreach (MSNInfo info in _list.Values)
            info.IsLogin = CheckIsLogin(info.Name);
        m_Friend = _list;
    }
    public void Net_SetRequestList(Dictionary<uint, MSNInfo> _list)
    {
        m_Request = _list;
    }
    public void Net_SetBlockList(Dictionary<uint, MSNInfo> _list)
    {
        m_Block = _list;
    }
    public void Net_AddFriend(MSNInfo _info)
    {
        m_Friend[_info.UID] = _info;
    }
    public void Net_AddRequest(MSNInfo _info)
    {
        m_Request[_info.UID] = _info;
    }
    public void Net_RemoveFriend(uint _uid)
    {
        m_Friend.Remove(_uid);
    }
    public void Net_RemoveRequest(uint _uid)
    {
        m_Request.Remove(_uid);
    }
    public void Net_RemoveBlock(uint _uid)
    {
        m_Block.Remove(_uid);
    }
    /// <summary> A friend logged in or out (a line in the chat only when that changes). </summary>
    public void Net_Login(uint _uid, bool _isLogin)
    {
        MSNInfo info;
        if (m_Friend.TryGetValue(_uid, out info))
        {
            if (info.IsLogin != _isLogin)
                EventHub.LoginFriend(info.Name, _isLogin);
            info.IsLogin = _isLogin;
            EventHub.UpdateMSN();
        }
    }
    #endregion
}
