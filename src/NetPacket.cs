/// <summary>
/// Codes of the free board request (NetComponent_FreeBBS): which board, as the board's tabs
/// number them (style 0, free 1), and the comment kind of a like (a comment with no text; 0 is an
/// ordinary comment).
/// </summary>
public static class NetPacket
{
	public enum FreeBBSType
	{
		Style = (int)CommunityBoardTab.Style,
		Free = (int)CommunityBoardTab.Free,
	}

	public enum FreeBBSWriteCommentType
	{
		Like = 1,
	}
}
