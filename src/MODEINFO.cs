using System;

/// <summary>
/// One game mode of the mode table: its list order, whether quick join offers it, its channel,
/// and its large, small and room-list icons.
/// </summary>
[Serializable]
[Beebyte.Obfuscator.SkipRename]
public class MODEINFO
{
	public int ID;
	public GAMEMODE MODE;
	public int Sorting;
	public bool QuickJoin;
	public ChannelType ChannelType;
	public ABInfo Icon_Large;
	public ABInfo Icon_Small;
	public ABInfo Icon_RoomList;
}
