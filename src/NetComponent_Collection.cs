/*
 * Requests and receives collection data over one packet type, where a leading request byte picks
 * the operation: 1 fetches an account's collection states, 2 registers an item into a collection
 * slot, and 3 fetches the outfit stored in a slot. Each request sets IsWaiting, and the shared
 * receiver clears it after dispatching on the echoed byte. Results reach callers only through the
 * three public delegates, each invoked only when set.
 */
using System.Collections.Generic;
using UnityEngine;

public class NetComponent_Collection : EventComponent_SuccessOrFailure
{
    public delegate void _OnCallRecvState(Dictionary<uint, bool[]> _stateList, uint _uid);
    public _OnCallRecvState OnCallRecvState;
    public delegate void _OnCallChangeState(uint _collUID, uint _state, bool _changeCoordi);
    public _OnCallChangeState OnCallChangeState;
    public delegate void _OnCallCoordi(uint _uid, uint _collUID, byte _slot, FigureChar _figureChar);
    public _OnCallCoordi OnCallCoordi;

    /// <summary>
    /// Set by any of the three requests and cleared by the first SC_ANS_COLLECTION reply handled,
    /// so overlapping requests share one flag.
    /// </summary>
    private bool m_isWaiting = false;
    public bool IsWaiting { get { return m_isWaiting; } }

    /// <summary>
    /// Kept from the last register request and handed back with its reply, since RecvRegister reads
    /// no such field from the packet.
    /// </summary>
    private bool m_IsChangeCoordi = false;

    public NetComponent_Collection()
    {
        m_PacketListner.AddPacketProc(PacketType.SC_ANS_COLLECTION, new PacketListener.PacketProcedure(RecvNetworkKey));
    }

    void CallRecvState(Dictionary<uint, bool[]> _stateList, uint _uid) { if (OnCallRecvState != null) OnCallRecvState(_stateList, _uid); }
    void CallChangeState(uint _collUID, uint _state, bool _changeCoordi) { if (OnCallChangeState != null) OnCallChangeState(_collUID, _state, _changeCoordi); }
    void CallCoordi(uint _uid, uint _collUID, byte _slot, FigureChar _figureChar) { if (OnCallCoordi != null) OnCallCoordi(_uid, _collUID, _slot, _figureChar); }

    public void ReqCollectionState(uint _uid)
    {
        m_isWaiting = true;

        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = 430;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)1); // 요청 구분
        pac.Write(_uid);

        pac.Send();
    }

    public void ReqCollectionRegister(uint _collUID, byte _collSlot, TABLE_TYPE _itemType, int _invenSlot, FigureChar _coordiInfo, bool _isChangeCoordi)
    {
        m_isWaiting = true;
        m_IsChangeCoordi = _isChangeCoordi;

        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = 430;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)2); // 요청 구분
        pac.Write(_collUID);
        pac.Write(_collSlot);
        pac.Write((byte)_itemType);
        pac.Write((uint)_invenSlot);
        string str = CustomFunction.CostumeConverter(_coordiInfo);
        // The prefix is str.Length, a count of UTF-16 code units, not bytes.
        pac.Write((short)(str.Length));
        pac.Write(str);
        pac.Send();
    }

    public void ReqCollectionCoordiInto(uint _uid, uint _collUID, byte _collSlot)
    {
        m_isWaiting = true;

        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = 430;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)3); // 요청 구분
        pac.Write(_uid);
        pac.Write(_collUID);
        pac.Write(_collSlot);
        pac.Send();
    }

    void RecvNetworkKey(Packet _pac)
    {
        // Echoes the request byte; an unmatched value is skipped but still clears the waiting flag
        // below.
        int _state = _pac.ReadAsUInt08();

        switch (_state)
        {
            case 1:
                RecvState(_pac);
                break;
            case 2:
                RecvRegister(_pac);
                break;
            case 3:
                RecvCoordi(_pac);
                break;
        }

        m_isWaiting = false;
    }

    void RecvState(Packet _pac)
    {
        byte _flag = _pac.ReadAsUInt08(); // 성공
        uint _uid = _pac.ReadAsUInt32(); // 요청한 계정 UID
        // Each entry that follows is a collection UID and a 32-bit state mask.
        int _cnt = _pac.ReadAsInt16(); // 컬렉션의 수
        int _max = 0;


        Dictionary<uint, bool[]> _stateList = new Dictionary<uint, bool[]>();

        uint _collUID = 0;
        for (int i = 0; i < _cnt; i++)
        {
            _collUID = _pac.ReadAsUInt32();
            uint _state = _pac.ReadAsUInt32();
            // The array length comes from the local collection table, not the packet, so only mask
            // bits 0 to ItemCount-1 are read; a repeated collection UID in one reply makes
            // Dictionary.Add throw.
            _max = CollectionManager.Inst.GetCollectionData(_collUID).ItemCount;
            bool[] _list = new bool[_max];
            for (int j = 0; j < _max; j++)
            {
                _list[j] = CustomFunction.ReadBit(_state, j);
            }
            _stateList.Add(_collUID, _list);
        }

        CallRecvState(_stateList, _uid);
    }

    void RecvRegister(Packet _pac)
    {
        byte _flag = _pac.ReadAsUInt08(); // 성공

        // On success the first value read is passed on as the collection UID along with its new
        // state; on failure only the collection UID follows.
        if (_flag == 1)
        {
            uint _uid = _pac.ReadAsUInt32();
            uint _state = _pac.ReadAsUInt32();

            CallChangeState(_uid, _state, m_IsChangeCoordi);
        }
        else
        {
            uint _collUID = _pac.ReadAsUInt32(); // 컬렉션UID
            // 에러 메시지
            Debug.LogError(string.Format("컬렉션 아이템 등록에 실패하였습니다.\n컬렉션UID : {0}\n코디 변경여부 : {1}", _collUID, m_IsChangeCoordi));
            // Zero IDs and false tell the OnCallChangeState handler the registration failed.
            CallChangeState(0, 0, false);
        }
    }

    void RecvCoordi(Packet _pac)
    {
        byte _flag = _pac.ReadAsUInt08();
        if (_flag == 1)
        {
            uint _ownerUID = _pac.ReadAsUInt32();
            uint _collUID = _pac.ReadAsUInt32();
            byte _slot = _pac.ReadAsUInt08();
            int _len = _pac.ReadAsUInt16();
            // The length counts UTF-16 code units, so the string spans _len * 2 bytes.
            string _costume = _pac.ReadAsString(_len * 2);

            FigureChar _charInfo = CustomFunction.GetFigure(_costume);

            CallCoordi(_ownerUID, _collUID, _slot, _charInfo);
        }
        else
        {
            DEBUG.Log("코디 정보를 가져오는데 실패하였습니다.");
            // Zero IDs and a null figure mark failure for listeners.
            CallCoordi(0, 0, 0, null);
        }
    }
}
