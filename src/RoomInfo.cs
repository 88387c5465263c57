using System.Collections.Generic;

/// <summary>
/// A room as the room list shows it: number, name, lock, waiting or playing, mode, waiting-room
/// type, how many users, and the state of each player, observer and ghost slot (filled one by one
/// through the Add_ setters as the answer is read). The room list also puts placeholder entries
/// (quick menu, meeting and rotation menus) among the rooms. GameRoomOption adds the game options.
/// </summary>
public class RoomInfo
{
	public int m_RoomID;
	public string m_RoomName = string.Empty;
	public bool m_isSecret;
	public bool m_isWait;
	public GAMEMODE m_Mode;
	public uint m_WRType;
	public uint m_WaitRoomID;
	public int m_UserCount;

	public List<SlotState> m_SlotState = new List<SlotState>();
	public List<SlotGender> m_SlotGender = new List<SlotGender>();

	public int m_ObserverCount;
	public List<SlotState> m_ObserverSlotState = new List<SlotState>();

	public int m_GhostCount;
	public List<SlotState> m_GhostSlotState = new List<SlotState>();

	public int m_VIPCount;
	public uint[] m_VIPSlotState = new uint[0];

	public bool m_IsQuickMenu;
	public bool m_isMeetingRoomMenu;
	public bool m_isRotationModeMenu;

	/// <summary> Number of player slots of a room. </summary>
	private const int SLOT_COUNT = 6;

	public SlotState Add_SlotState { set { m_SlotState.Add(value); } }
	public SlotState Add_ObserverState { set { m_ObserverSlotState.Add(value); } }
	public SlotState Add_GhostState { set { m_GhostSlotState.Add(value); } }
	public SlotGender Add_SlotGender { set { m_SlotGender.Add(value); } }

	/// <summary>
	/// Order of the room list: the placeholder menus (negative numbers) first, then rooms by number.
	/// </summary>
	public int SortValue { get { return m_RoomID; } }

	/// <summary> A player slot is open. </summary>
	public bool Entryable { get { return m_SlotState.Contains(SlotState.Open); } }
	/// <summary> An observer slot is open. </summary>
	public bool Entryable_Observer { get { return m_ObserverSlotState.Contains(SlotState.Open); } }
	/// <summary> A ghost slot is open. </summary>
	public bool Entryable_Ghost { get { return m_GhostSlotState.Contains(SlotState.Open); } }

	/// <summary>
	/// Makes this an empty placeholder entry: no name, no mode, nobody in it, every player slot open.
	/// </summary>
	public void DummyRoom(int _roomID)
	{
		m_RoomID = _roomID;
		m_RoomName = string.Empty;
		m_isSecret = false;
		m_isWait = false;
		m_Mode = GAMEMODE.NONE;
		m_WRType = 0;
		m_WaitRoomID = 0;
		m_UserCount = 0;

		m_SlotState.Clear();
		m_SlotGender.Clear();
		for (int i = 0; i < SLOT_COUNT; i++)
		{
			m_SlotState.Add(SlotState.Open);
			m_SlotGender.Add(SlotGender.None);
		}

		m_ObserverCount = 0;
		m_ObserverSlotState.Clear();
		m_GhostCount = 0;
		m_GhostSlotState.Clear();
		m_VIPCount = 0;
		m_VIPSlotState = new uint[0];
	}
}
