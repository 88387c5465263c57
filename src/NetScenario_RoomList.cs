/*
 * Relays room list notifications. Rooms added or removed by the notify component go out through
 * the OnAdd and OnDelete properties, and Subscription sends a subscribe or unsubscribe request
 * whose result is only logged.
 */
using UnityEngine;

public class NetScenario_RoomList : MonoBehaviour
{
    
    NetComponent_NotifyRoomList m_Notify;
    NetComponent_ReqRoomList m_Room;

    /// <summary>
    /// Components are built and wired in the constructor, so they exist as soon as the instance is
    /// created.
    /// </summary>
    public NetScenario_RoomList()
    {
        m_Notify            = new NetComponent_NotifyRoomList();
        m_Notify.OnAdd      += AddRoom;
        m_Notify.OnDelete   += RemoveRoom;

        m_Room = new NetComponent_ReqRoomList();
        m_Room.SuccessCallback += SuccessReq;
        m_Room.FailureCallback += FailureReq;
    }

    public _OnAdd OnAdd { get; set;}
    public void Add(RoomInfo _info)
    {
        // With no listener assigned, added rooms are dropped without error.
        if (OnAdd != null)
            OnAdd.Invoke(_info);
    }
    public delegate void _OnAdd(RoomInfo _info);

    public _OnDelete OnDelete { get; set; }
    public void Delete(int _id)
    {
        if( OnDelete != null)
            OnDelete.Invoke(_id);
    }
    public delegate void _OnDelete(int _id);

    void OnDestroy()
    {
        m_Notify.Dispose();
        m_Room.Dispose();
    }

    public void Subscription( bool _isSub )
    {
        m_Room.Subscription(_isSub);
        m_Room.OnEvent();
    }
    void SuccessReq()
    {
        DEBUG.Log("구독 변경 성공");
    }
    void FailureReq()
    {
        DEBUG.Log("구독 변경 실패");
    }
    void AddRoom(RoomInfo _info)
    {
        Add(_info);
    }

    void RemoveRoom(int _id)
    {
        Delete(_id);
    }
}
