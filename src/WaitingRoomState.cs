/*
 * Holds waiting-room flags: room master, emotion reset, slot waiting and dual-ride loading. It
 * also keeps the VIP slot UID array, this player's index in it, and the room background item ID.
 * Assigning VIPSlot recomputes MyVIPSlot by matching PlayerInfo.Inst.m_UID, while SetSlot and
 * ClearSlot change the array without updating it.
 */
using UnityEngine;

public class WaitingRoomState : Singleton<WaitingRoomState>
{
	private bool isNeedEmotionAnimationReset = true;
	public bool NeedEmotionAnimationReset
	{
		set { isNeedEmotionAnimationReset = value; }
		get { return isNeedEmotionAnimationReset; }
	}

	private bool isMyRoomMaster = false;
	public bool MyRoomMaster
	{
		set { isMyRoomMaster = value; }
		get { return isMyRoomMaster; }
	}

    /// <summary>
    /// -1 means the local player holds no VIP slot.
    /// </summary>
    private int myVIPSlot = -1;
    public int MyVIPSlot
    {
        set { myVIPSlot = value; }
        get { return myVIPSlot; }
    }

    public void MyVipSlotOut()
    {
        myVIPSlot = -1;
    }

    private bool isWaitingSetSlot = false;
	public bool WaitingSetSlot
    {
        set
        {
            isWaitingSetSlot = value;
        }
        get
        {
            return isWaitingSetSlot;
        }
    }

	private uint[] vipSlots = null;

	public uint[] VIPSlot
    {
        set
        {
            // The loop reads Length, so assigning null throws after vipSlots is already replaced.
            vipSlots = value;
            myVIPSlot = -1;
            for(int i = 0;i< VIPSlot.Length; i++)
            {
                // The first matching index wins, and -1 stays if there is no match.
                if(VIPSlot[i] == PlayerInfo.Inst.m_UID)
                {
                    myVIPSlot = i;
                    break;
                }
            }
        }
        get
        {
            return vipSlots;
        }
    }

	public bool IsVIPSlot(uint id)
	{
        if (VIPSlot == null)
        {
            return false;
        }

		for (int i = 0; i < VIPSlot.Length; i++)
        {
            // Zero marks an empty slot, so id 0 never counts as a VIP.
            if (VIPSlot[i] == id && VIPSlot[i] != 0)
            {
                return true;
            }
        }

        return false;
    }

	public int FindSlot(uint id)
	{
		if (VIPSlot == null)return -1;
		for (byte i = 0; i < VIPSlot.Length; i++)
		{
			if (VIPSlot[i] == id && VIPSlot[i] != 0)
			{
				return i;
			}
		}
		return -1;
	}

    public void SetSlot(byte slot, uint uid)
    {
        // Requires vipSlots to have been set through VIPSlot or ClearSlot; out-of-range slots are
        // silently ignored.
        if(slot >= vipSlots.Length || slot < 0)
        {
            return;
        }
        
        vipSlots[slot] = uid;
    }

    public void ClearSlot()
    {
        // Resets to six empty slots, all zero; MyVIPSlot keeps its old value.
        vipSlots = new uint[6];
    }

	
	/// <summary>
	/// Set only by WaitingRoomStart and WaitringRoomOut.
	/// </summary>
	public bool WaitingRoom { get { return isWaitingRoom; } }
	public uint WaitingRoomBGItemID { get { return waitingRoomBGItemID; } }
    
    public bool m_PlayerDualRideAniLoading = false;           // 다인승 탈것 애니메이션 로딩여부
    public bool m_SendUnloadDualRidePacket = false;           // 다인승 탈것 로딩후 서버에 패킷 보냈는지 확인.

	private bool isWaitingRoom = false;
	private uint waitingRoomBGItemID;
	
	
	public void WaitingRoomStart()
	{
		isWaitingRoom = true;
	}
	
	
	public void WaitringRoomOut()
	{
		isWaitingRoom = false;
	}
	
	
	public void SetCurrentWaitringRoomBG(uint itemID)
	{
		waitingRoomBGItemID = itemID;
	}
}
