using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The couple system: the couple data of the player (or of a visited player), the couple items
/// owned, proposals, and the requests of NetComponent_Couple (Net). NextEvent runs once the couple
/// data asked for has arrived.
/// </summary>
public class CoupleManager : MonoBehaviour
{
    public static CoupleManager Inst;

    /// <summary> Runs after the next couple data answer (set by screens that wait for it). </summary>
    [HideInInspector]
    public EventDelegate NextEvent;

    private NetComponent_Couple m_Net;
    private CoupleData m_Data;
    private CoupleData m_OwnData;
    private uint m_RequestUID;

    public NetComponent_Couple Net
    {
        get { return m_Net; }
    }

    void Awake()
    {
        Inst = this;
        m_Net = new NetComponent_Couple();
    }
    void Start()
    {
        EventHub.Inst.OnRevCouple += RecvProposal;
    }
    void OnDestroy()
    {
        if (EventHub.Inst != null)
            EventHub.Inst.OnRevCouple -= RecvProposal;
        m_Net.Dispose();
        if (Inst == this)
            Inst = null;
    }

    /// <summary> Asks for the couple data of the player _uid; GetCoupleData gives it when it has come. </summary>
    public void ReqCoupleData(uint _uid)
    {
        m_RequestUID = _uid;
        m_Net.ReqCoupleData(_uid);
    }
    /// <summary> The couple data last received, null when that player has no couple. </summary>
    public CoupleData GetCoupleData()
    {
        return m_Data;
    }
    /// <summary> The player's own couple, 0 when single. </summary>
    public uint GetOwnCoupleUID()
    {
        return m_OwnData != null ? m_OwnData.CoupleUID : 0;
    }
    /// <summary> Forgets the player's couple (after a break-up notice). </summary>
    public void InitOwnCoupleData()
    {
        m_OwnData = null;
        if (m_RequestUID == PlayerInfo.Inst.m_UID)
            m_Data = null;
    }
    /// <summary> Asks again for the couple items owned. </summary>
    public void RefreshInventory()
    {
        m_Net.ReqCoupleInventory();
    }
    /// <summary> True until the couple items asked for have arrived. </summary>
    public bool GetWaitForInventory()
    {
        return m_Net.WaitingInventory;
    }

    #region answers
    public void RecvCoupleData(CoupleData _data)
    {
        m_Data = _data;
        if (m_RequestUID == PlayerInfo.Inst.m_UID)
            m_OwnData = _data;
        EventHub.RevCoupleData();
        if (NextEvent != null)
        {
            EventDelegate next = NextEvent;
            NextEvent = null;
            next.Execute();
        }
    }
    public void RecvInventory(List<int> _items)
    {
        ItemManager.Inventory.RemoveInven(TABLE_TYPE.COUPLE);
        for (int i = 0; i < _items.Count; i++)
            ItemManager.Inventory.AddInven(new ItemTableClass(TABLE_TYPE.COUPLE, _items[i]), i);
    }
    public void RecvFailure(NetComponent_Couple.COUPLE_REQ _kind, int _result)
    {
        switch (_kind)
        {
            case NetComponent_Couple.COUPLE_REQ.COUPLE_DATA:
                RecvCoupleData(null);
                break;
            case NetComponent_Couple.COUPLE_REQ.PROPOSE:
                UIManager.Inst.Popup_Message(TextEnum.Couple_Request_Failed1);
                break;
        }
    }
    #endregion

    private void RecvProposal(uint _uid, string _name)
    {
        UIManager.Inst.Popup_YesOrNo(TextEnum.Couple_Request_Popup, _name, isYes =>
        {
            m_Net.AnswerCouple(_uid, isYes);
            EventHub.CoupleAccept(isYes);
        });
    }
}
