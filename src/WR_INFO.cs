using System;

/// <summary>
/// One waiting room of the waiting room table: its bundle, sprite and icon, the item that unlocks
/// it (0 for none), whether it is the default room, and whether it is offered.
/// A class: the table reader stores the row before filling the rest of it.
/// </summary>
[Serializable]
[Beebyte.Obfuscator.SkipRename]
public class WR_INFO
{
	public int ID;
	public ABInfo ABInfo;
	public bool IsDefault;
	public string WatingRoomSpriteName;
	public ABInfo Icon_ABInfo;
	public uint ItemID;
	public bool IsActive;
}
